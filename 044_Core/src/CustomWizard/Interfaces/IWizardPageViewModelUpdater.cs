/*
 * Copies state in both directions between a component configuration and a page view model, using
 * the value provider supplied through SetValueProvider.
 */
using Core.CustomWizard.Models;
using Core.CustomWizard.ViewModels;
using System;

namespace Core.CustomWizard.Interfaces
{
  public interface IWizardPageViewModelUpdater : IDisposable
  {
    void SetValueProvider(IWizardComponentValueProvider provider);

    void UpdateConfiguration(WizardComponentConfiguration configuration, WizardPageViewModel viewModel);

    void UpdateViewModel(WizardPageViewModel viewModel, WizardComponentConfiguration configuration);
  }
}
