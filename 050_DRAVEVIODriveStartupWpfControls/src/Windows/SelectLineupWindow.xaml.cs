/*
 * Code-behind for a WPF window that takes its view model through the constructor and exposes it as
 * Model. Setting Model stores the value in a private field and also makes it the window's data
 * context, so XAML bindings resolve against the same object the caller passed in.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DRAVEVIO.DriveStartup.WpfControls.ViewModels;

namespace DRAVEVIO.DriveStartup.WpfControls.Windows
{
    /// <summary>
    /// Interaction logic for SelectLineupWindow.xaml
    /// </summary>
    public partial class SelectLineupWindow : Window
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SelectLineupWindow(SelectLineupViewModel viewModel)
        {
            InitializeComponent();
            Model = viewModel;
        }

        public SelectLineupViewModel Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.model;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.model = value;
                DataContext = value;
            }
        }

        /// <summary>
        /// Hides the inherited DataContext behind a typed version; the getter yields null whenever
        /// the base context holds anything other than a SelectLineupViewModel.
        /// </summary>
        private new SelectLineupViewModel DataContext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return base.DataContext as SelectLineupViewModel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.DataContext = value;
            }
        }

        private DRAVEVIO.DriveStartup.WpfControls.ViewModels.SelectLineupViewModel model;
    }
}
