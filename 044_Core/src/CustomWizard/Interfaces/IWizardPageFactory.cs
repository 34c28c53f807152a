/*
 * Creates an Actipro wizard page from a page configuration and the data context to bind.
 */
using ActiproSoftware.Windows.Controls.Wizard;
using Core.CustomWizard.Models;
using System;

namespace Core.CustomWizard.Interfaces
{
  public interface IWizardPageFactory : IDisposable
  {
    WizardPage CreatePage(WizardPageConfiguration configuration, object dataContext);
  }
}
