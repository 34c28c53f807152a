using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Core.CustomWizard.Models;
using System;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.StepDesigner.CustomWizard.Interface
{
  /// <summary>Converter for custom wizards.</summary>
  public interface ICustomWizardConverter : IDisposable
  {
    /// <summary>Converts the specified steps to custom wizard configuration.</summary>
    /// <param name="steps">The steps for conversion.</param>
    /// <param name="printTemplateContent">Content of template for printable report.</param>
    /// <returns>Custom wizard configuration created from steps.</returns>
    WizardConfiguration Convert(ICollection<IWizardStep> steps, string printTemplateContent);
  }
}
