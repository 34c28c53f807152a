using System;

namespace DRAVEVIO.DriveStartup.StepDesigner.CustomWizard.Interface
{
  /// <summary>Converter for data binding used in Wizard Builder.</summary>
  public interface ICustomWizardDataBindingConverter
  {
    /// <summary>Converts the specified data binding.</summary>
    /// <param name="dataBinding">The data binding.</param>
    /// <returns>Tuple containing converted path and title and object data source creating enabled value. True value means use path, false means do not use.</returns>
    Tuple<string, string, bool> Convert(string dataBinding);
  }
}
