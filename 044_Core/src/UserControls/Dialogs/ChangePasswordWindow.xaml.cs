/*
 * Hosts a password-change window whose constructor sets up focus behaviour and hands the event
 * aggregator to the XAML-declared localization resource, and which the user can drag by pressing
 * the left mouse button on it.
 */
using System.Windows;
using System.Windows.Input;
using Core.Lib.Localization;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Interaction logic for ChangePassword.xaml
    /// </summary>
    public partial class ChangePasswordWindow : Window
    {
        #region Konstruktor

        public ChangePasswordWindow(IEventAggregator eventAggregator)
        {
            FocusBehaviour.Initialize(this);
            InitializeComponent();
            var localization = (LocalizationProvider)FindResource("localization");
            if (localization != null)
            {
                localization.Initialize(eventAggregator, this);
            }

        }
       #endregion

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // DragMove only works while the left button is down, so presses of other buttons are
            // passed to the base handler and nothing more.
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

    }
}
