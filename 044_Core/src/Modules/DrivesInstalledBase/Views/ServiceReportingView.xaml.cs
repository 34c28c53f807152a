/*
 * Code-behind for the service reporting screen, a ViewControl built from its markup. It also
 * implements IView, so code that holds only the interface can read or assign the bound view model.
 */
using System.Windows;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.UserControls;
using Core.Modules.DrivesInstalledBase.ViewModels;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Runtime.CompilerServices;
using System.Windows.Markup;

namespace Core.Modules.DrivesInstalledBase.Views
{
    /// <summary>
    /// Interaction logic for ServiceReportingView.xaml
    /// </summary>
    public partial class ServiceReportingView : ViewControl, IViewWithClosing, IView, IComponentConnector
    {
        public ServiceReportingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both accessors forward to FrameworkElement.DataContext, so the interface and WPF
        /// bindings always share one object.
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
