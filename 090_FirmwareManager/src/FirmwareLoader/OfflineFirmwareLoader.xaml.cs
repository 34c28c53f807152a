/*
 * WPF code-behind for the offline firmware loader user control, whose constructor only loads the
 * content declared in its XAML.
 */
namespace FirmwareManager.FirmwareLoader
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;
    using Core.Lib.Diagnostics;
    #endregion

    /// <summary>
    /// Interaction logic for OfflineFirmwareLoader.xaml
    /// </summary>
    public partial class OfflineFirmwareLoader : UserControl
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public OfflineFirmwareLoader()
        {
            // Must run before any named XAML element is used from code.
            InitializeComponent();
        }

        #endregion
    }
}
