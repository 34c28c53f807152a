/*
 * Builds one relay-output row for an IOParameter by binding it as data context and filling the NC,
 * COM and NO labels from translated format strings and its connector pins.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Core.Lib.Localization;
using Core.Lib.Utils;
using DCS880_Assistant.ViewModel;

#pragma warning disable CA2211


namespace DCS880_Assistant.View.Components {
  /// <summary>
  /// Interaktionslogik für RelayOutput.xaml
  /// </summary>
  public partial class RelayOutput : UserControl {

    private static readonly SolidColorBrush _Enabled = new(Color.FromRgb(192, 192, 192)); 
    private static readonly SolidColorBrush _Disabled = new(Color.FromRgb(245, 245, 245)); 


    public RelayOutput(IOParameter viewModel, int listIndex) {
      this.InitializeComponent();
      this.DataContext = viewModel;
      // Pins are read by position: 0 is NC, 1 is COM and 2 is NO. With any other pin count, NC and
      // NO stay untouched and COM gets no pin number.
      if (viewModel.ConnectorPins.Count == 3) {
        // Only rows with a source parameter fill all three labels and get the row background, and
        // COM also shows that parameter's value.
        if (viewModel.SourceParameter != null) {
          Nc.Text = string.Format(FactoryInstanceContainer.Localization.Translate("NC"), viewModel.ConnectorPins[0]);
          Com.Text = string.Format(FactoryInstanceContainer.Localization.Translate("COMWithParameter"),
            viewModel.ConnectorPins[1], viewModel.SourceParameter.Value);
          No.Text = string.Format(FactoryInstanceContainer.Localization.Translate("NO"), viewModel.ConnectorPins[2]);
          AssistantExtensions.SetRowBackground(this, listIndex);
        } else {
          Com.Text = string.Format(FactoryInstanceContainer.Localization.Translate("COM"), viewModel.ConnectorPins[1]);
        }
      } else {
        Com.Text = FactoryInstanceContainer.Localization.Translate("COM");
      }
    }

  }


}
