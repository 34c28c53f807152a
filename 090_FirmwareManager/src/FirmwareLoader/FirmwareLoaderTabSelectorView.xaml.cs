/*
 * WPF code-behind for a tab selector user control whose only logic is building its content from
 * the matching XAML.
 */
namespace FirmwareManager.FirmwareLoader
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;
    using Core.Lib.Diagnostics;
    #endregion

    /// <summary>
    /// Interaction logic for FirmwareLoaderTabSelectorView.xaml
    /// </summary>
    public partial class FirmwareLoaderTabSelectorView : UserControl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public FirmwareLoaderTabSelectorView()
        {
            // Creates the control tree declared in the XAML.
            InitializeComponent();
        }
    }
}
