/*
 * Code-behind for the drive search screen, a ViewControl built from its markup. It also implements
 * IView, so code that holds only the IView interface can read or assign the bound view model.
 */
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.UserControls;
using Core.Modules.DrivesInstalledBase.ViewModels;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Markup;

namespace Core.Modules.DrivesInstalledBase.Views
{
    /// <summary>
    /// Interaction logic for SearchDriveView.xaml
    /// </summary>
    public partial class SearchDriveView : ViewControl, IViewWithClosing, IView, IComponentConnector
    {
        public SearchDriveView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both accessors forward to FrameworkElement.DataContext, so the interface and WPF binding
        /// always see the same object.
        /// </summary>
        object IView.DataContext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ((FrameworkElement)this).DataContext;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ((FrameworkElement)this).DataContext = value;
            }
        }
    }
}
