/*
 * Labels a sub-dialog's Help, OK and Cancel buttons with translated text at construction.
 * UpdateLanguage is public and can be called again to relabel them.
 */
using System.Windows;
using System.Windows.Controls;
using Core.Lib.Localization;
using Core.Lib.Utils;

#pragma warning disable CA2211

namespace DCS880_Assistant.View.Components {

  /// <summary>
  /// Interaktionslogik für SubdialogBottomRow.xaml
  /// </summary>
  public partial class SubdialogBottomRow : UserControl {

    public SubdialogBottomRow() {
      this.InitializeComponent();
      this.UpdateLanguage();
    }

    public void UpdateLanguage() {
      // If the localization instance is not a LocalizationProvider, the buttons keep their
      // existing content.
      if (FactoryInstanceContainer.Localization is LocalizationProvider localizationProvider) {
        this.HelpButton.Content = this.ResolveText(localizationProvider, "Help");
        this.OKButton.Content = this.ResolveText(localizationProvider, "OK");
        this.CancelButton.Content = this.ResolveText(localizationProvider, "Cancel");
      }
    }

    /// <summary>
    /// Looks up each key under the path Common, Dialog, Base, so "OK" resolves to Common, Dialog,
    /// Base, OK.
    /// </summary>
    private string ResolveText(LocalizationProvider localization, string key) => localization.Translate(new[] { "Common", "Dialog", "Base", key });

  }
}
