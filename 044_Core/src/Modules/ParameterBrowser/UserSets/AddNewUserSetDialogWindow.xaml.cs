/*
 * Wraps a WPF dialog window behind the IDisplayable interface, so callers can show, close and
 * configure it without depending on Window directly. The constructor loads the XAML, then finds a
 * localization provider among the resources and gives it the event aggregator and the window. Each
 * explicit interface member forwards to the matching Window member, so state such as DialogResult
 * and Owner is held only by the window itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Core.Lib;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Modules.ParameterBrowser.UserSets
{
    public partial class AddNewUserSetDialogWindow : Window, IDisplayable
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Dispose method called in Xceed.Wpf.Toolkit.Core.InputBase class")]
        public AddNewUserSetDialogWindow(IEventAggregator eventAggregator)
        {
            // Must run before the resource lookup below, so that resources declared in this
            // window's XAML can be found.
            InitializeComponent();

            var localizationProvider = TryFindResource(Constants.DefaultLocalizationProviderKey) as ILocalizationProvider;
            // If no resource exists under the key, or it is not an ILocalizationProvider, the
            // window stays unlocalized and no error is raised.
            if (localizationProvider != null)
            {
                localizationProvider.Initialize(eventAggregator, this);
            }
        }

        #region IDisplayable implementation

        /// <summary>
        /// Handlers added through the interface attach directly to the window's own Closed event,
        /// so they also fire when the window is closed some other way.
        /// </summary>
        event EventHandler IDisplayable.Closed
        {
            add
            {
                Closed += value;
            }
            remove
            {
                Closed -= value;
            }
        }

        event System.ComponentModel.CancelEventHandler IDisplayable.Closing
        {
            add
            {
                Closing += value;
            }
            remove
            {
                Closing -= value;
            }
        }

        object IDisplayable.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        bool? IDisplayable.DialogResult
        {
            get
            {
                return DialogResult;
            }
            set
            {
                DialogResult = value;
            }
        }

        bool IDisplayable.IsVisible
        {
            get { return IsVisible; }
        }

        Window IDisplayable.Owner
        {
            get { return Owner; }
            set { Owner = value; }
        }

        bool IDisplayable.ShowInTaskbar
        {
            get { return ShowInTaskbar; }
            set { ShowInTaskbar = value; }
        }

        bool IDisplayable.Topmost
        {
            get { return Topmost; }
            set { Topmost = value; }
        }

        WindowStartupLocation IDisplayable.WindowStartupLocation
        {
            get
            {
                return WindowStartupLocation;
            }
            set
            {
                WindowStartupLocation = value;
            }
        }

        void IDisplayable.Close()
        {
            Close();
        }

        void IDisplayable.Show()
        {
            Show();
        }

        bool? IDisplayable.ShowDialog()
        {
            return ShowDialog();
        }

        #endregion IDisplayable implementation
    }
}
