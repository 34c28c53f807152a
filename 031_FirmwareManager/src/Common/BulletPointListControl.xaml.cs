/*
 * Code-behind for a WPF user control whose constructor only loads its markup-defined content
 * through InitializeComponent, adding no logic.
 */
using System.Windows.Controls;

namespace FirmwareManager.Common
{
    /// <summary>
    /// Interaction logic for BulletPointListControl.xaml
    /// </summary>
    public partial class BulletPointListControl : UserControl
    {
        #region Constructors

        public BulletPointListControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}
