using System;

namespace Core.CustomWizard.Interfaces
{
  /// <summary>
  ///   Used by WizardComponentValiueProvider to generate values for data sources.
  /// </summary>
  public interface IWizardDataSourceProvider : IDisposable
  {
    /// <summary>
    /// Binding names are resolved to a value and its type.
    /// </summary>
    object GetValue(string dataSourceBinding);

    Type GetValueType(string dataSourceBinding);
  }
}
