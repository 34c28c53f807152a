/*
 * Code-behind for a WPF view: the constructor loads its XAML, and the explicit IView.DataContext
 * forwards straight to the control's own DataContext.
 */
using Core.Lib.Interface;
using Core.UserControls;
using System.Windows;

namespace FirmwareManager.FSO
{
    public partial class FsoFirmwareLoaderView : ViewControl, IViewWithClosing
    {
        public FsoFirmwareLoaderView()
        {
            InitializeComponent();
        }

        object IView.DataContext { get => base.DataContext; set => base.DataContext = value; }
    }
}
