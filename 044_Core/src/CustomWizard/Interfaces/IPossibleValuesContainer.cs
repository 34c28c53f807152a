using Core.CustomWizard.Models;
using System.Collections.Generic;

namespace Core.CustomWizard.Interfaces
{
  /// <summary>
  ///   Used by UI to construct ComboBox data source during wizard execution
  /// </summary>
  public interface IPossibleValuesContainer
  {
    /// <summary>
    /// Each entry becomes one choice in the ComboBox.
    /// </summary>
    List<WizardPossibleValue> PossibleValues { get; set; }
  }
}
