using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.PubSubEvents;
using Core.Lib.Interface;

namespace Core.Modules.DriveNavigation.View
{
    /// <summary>
    /// Interaction logic for DriveNavigationView.xaml
    /// </summary>
    public partial class DriveNavigationView : UserControl, IDriveNavigationView
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ILocalizationProvider _localizationProvider;

        private double navigationWidth;
        /// <summary>
        /// True means the panel is at full width. Minimize acts only when true and restore only
        /// when false, so repeated clicks on the same button do nothing.
        /// </summary>
        private bool isNavigationSmall = true;

        public DriveNavigationView(IEventAggregator eventAggregator)
        {
            // This call is required by the designer.
            InitializeComponent();

            // Add any initialization after the InitializeComponent() call.
            this._eventAggregator = eventAggregator;

            _eventAggregator.GetEvent<Events.NavigationAreaResetFixedSizeChanged>().Subscribe(ResetFixedSizeChanged);

            // When the resource is not found, localization is never set up.
            _localizationProvider = this.TryFindResource("localization") as ILocalizationProvider;
            if (_localizationProvider != null)
            {
                _localizationProvider.Initialize(_eventAggregator, this);
            }
        }

        #region IDriveNavigationView Members

        object IDriveNavigationView.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }

        #endregion

        private void DriveNavigationView_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateEntryHeight();
        }

        private void MinimizeNavi_Click(object sender, RoutedEventArgs e)
        {
            if (isNavigationSmall)
            {
                // The current width is saved before it is fixed at 24 so that restore can return
                // the panel to it.
                navigationWidth = this.mainLayout.ActualWidth;
                this.mainLayout.Width = 24;
                _eventAggregator.GetEvent<Events.NavigationAreaSizeChanged>().Publish(34);//35 - default size header min height so navigation is hidded properly

                isNavigationSmall = !isNavigationSmall;
            }
        }

        private void ResetFixedSizeChanged(double width)
        {
            // NaN clears the fixed width so the grid takes its width from layout again. The flag
            // is left as it is.
            this.mainLayout.Width = Double.NaN;
        }

        private void RestoreNavi_Click(object sender, RoutedEventArgs e)
        {
            if (!isNavigationSmall)
            {
                this.mainLayout.Width = this.navigationWidth;
                // NaN tells subscribers that no fixed size applies any more.
                _eventAggregator.GetEvent<Events.NavigationAreaSizeChanged>().Publish(Double.NaN);

                isNavigationSmall = !isNavigationSmall;
            }
        }

        /// <summary>
        /// The selected drive panel's height changes when it is shown or hidden, so the space left
        /// for the list is worked out again.
        /// </summary>
        private void selectedDrivePanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateEntryHeight();
        }

        private void selectedDrivePanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateEntryHeight();
        }

        private void drivesPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateEntryHeight();
        }

        /// <summary>
        /// Sets the height of the element containing the driveslist.
        /// This is necessary to get correct scrolling.
        /// The height is set to the remaining space between the two elements.
        /// Sizing does not work with binding, because of squared dependencies.
        /// This would trigger a recalculation all over again.
        /// </summary>
        private void UpdateEntryHeight()
        {
            var remainingHeight = this.drivesPanel.ActualHeight - this.selectedDrivePanel.ActualHeight;

            // A negative Height is rejected by WPF, so the value is clamped at 0. Example:
            // drivesPanel 500 and selectedDrivePanel 180 give 320; with selectedDrivePanel at 600
            // it gives 0.
            this.availableBluetoothDevicesSection.Height = Math.Max(remainingHeight, 0);
        }
    }
}
