/*
 * Contract for the window that runs a custom wizard. Data source providers are registered with it,
 * and the wizard is shown from a WizardConfiguration, optionally owned by a parent window.
 * GetUpdatedConfiguration returns the configuration afterwards; the help button is configurable
 * and raises HelpPressed.
 */
using Core.CustomWizard.Models;
using Core.Lib.Interface;
using System;
using System.ComponentModel;
using System.Windows;

namespace Core.CustomWizard.Interfaces
{
  public interface ICustomWizardWindowProvider : IBaseWindowProvider, IDisposable, INotifyPropertyChanged
  {
    event EventHandler HelpPressed;

    object ContextData { get; set; }

    string FinishButtonText { get; set; }

    bool HelpButtonEnabled { get; set; }

    string HelpButtonText { get; set; }

    bool HelpButtonVisible { get; set; }

    IWizardComponentValueProvider ValueProvider { get; }

    WizardConfiguration GetUpdatedConfiguration();

    void Register(IWizardDataSourceProvider provider);

    void ShowOnce(WizardConfiguration configuration);

    void ShowOnce(WizardConfiguration configuration, Window owner);
  }
}
