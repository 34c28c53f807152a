/*
 * Builds the WPF pieces of a wizard page from component configurations: labels, star labels, input
 * controls, tables, and print controls that show a given value. It also creates bindings by
 * property path, and TryToTranslate passes text through translation.
 */
using Core.CustomWizard.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Core.CustomWizard.Interfaces
{
  /// <summary>
  ///   This interface provides all components that comprises single wizard page.
  /// </summary>
  public interface IWizardComponentProvider : IDisposable
  {
    Binding CreateBinding(string propertyPath);

    FrameworkElement CreateControlComponent(WizardComponentConfiguration configuration);

    FrameworkElement CreateControlComponentForPrinting(WizardComponentConfiguration configuration, object value);

    FrameworkElement CreateLabelComponent(WizardComponentConfiguration configuration);

    TextBlock CreateStarLabel(WizardComponentConfiguration configuration);

    FrameworkElement CreateTable(WizardTableConfiguration configuration);

    string TryToTranslate(string text);
  }
}
