/*
 * Code-behind for a user control that displays print progress, exposing its progress label's
 * content as a string that callers read and overwrite.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Core.Modules.ParameterBrowser.Views {
    /// <summary>
    /// Interaction logic for ParameterPrintProgress.xaml
    /// </summary>
    public partial class ParameterPrintProgress : UserControl {
        public ParameterPrintProgress() {
            InitializeComponent();
        }

        public String Progress {
            get {
                // Label content is typed as object, so the getter converts whatever it holds back
                // to text with ToString.
                return lblProgressNumber.Content.ToString();
            }
            set {
                lblProgressNumber.Content = value;
            }
        }
    }
}
