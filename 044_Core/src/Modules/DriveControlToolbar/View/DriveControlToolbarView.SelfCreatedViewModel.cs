using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.DriveControlToolbar.ViewModel;
using Core.Utils;
using System.Windows;
using System.Windows.Threading;

namespace Core.Modules.DriveControlToolbar.View
{
    /// <summary>
    /// Interaction logic for DriveControlToolbarView.xaml
    /// </summary>
    public partial class DriveControlToolbarView 
    {
        public readonly DriveControlToolbarViewModel _viewModel;
        /// <summary>
        /// Initializes a new instance of the <see cref="DriveControlToolbarView"/> class.
        /// </summary>
        public DriveControlToolbarView()
        {
            InitializeComponent();

                   // The view creates its own ViewModel after InitializeComponent, so the named
                   // controls the ViewModel constructor uses, such as drivesActiveDrive and
                   // sliderReference, already exist.
                   _viewModel = new DriveControlToolbarViewModel(this);
        }
    }
}
