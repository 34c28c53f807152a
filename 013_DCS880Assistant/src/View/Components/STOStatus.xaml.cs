/*
 * Shows one STO status row by binding the IOParameter as data context and shading the row by its
 * list index.
 */
using System.Windows;
using System.Windows.Controls;
using DCS880_Assistant.ViewModel;

namespace DCS880_Assistant.View.Components {
  /// <summary>
  /// Interaktionslogik für STOStatus.xaml
  /// </summary>
  public partial class STOStatus : UserControl {
    public STOStatus(IOParameter parameter, int listIndex) {
      this.InitializeComponent();
      this.DataContext = parameter;
      AssistantExtensions.SetRowBackground(this, listIndex);
    }

  }
}
