using System.Windows;
using Core.Lib.Interface;
using Core.UserControls;
using FSoGui.Configuration;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// Interaction logic for FsoFirmwareLoaderView.xaml
    /// </summary>
    public partial class FsoFirmwareLoaderView : ViewControl, IViewWithClosing
    {
        #region Public constructors
        /// <summary>
        /// See the Microsoft documentation why this constructor is needed.
        /// </summary>
        public FsoFirmwareLoaderView()
        {
            InitializeComponent();
        }
        #endregion Public constructors

        #region IView
        /// <summary>
        /// The explicit implementation passes IView callers straight through to the WPF
        /// DataContext, so values set through the interface reach the bindings.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }
        #endregion IView
    }
}
