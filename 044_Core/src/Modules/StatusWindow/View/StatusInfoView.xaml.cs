/*
 * Code-behind for a WPF status panel. It registers four Visibility dependency properties, all
 * Collapsed by default, that XAML can bind to or set. Its click handlers find the view model
 * through DataContext at click time and call it. If DataContext is not the expected type, the `as`
 * cast gives null and the click does nothing. Setting the time writes the edited value to the view
 * model, then copies the view model's formatted time back into the DriveTime text box.
 */
using Core.Lib;
using Core.Lib.Interface;
using Core.Modules.StatusWindow.ViewModel;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Core.Modules.StatusWindow.View
{
    /// <summary>
    /// Interaction logic for StatusInfoView.xaml
    /// </summary>
    public partial class StatusInfoView : IView
    {
        public StatusInfoView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registering this as a dependency property lets XAML bindings and styles drive it. The
        /// Collapsed default keeps anything bound to it hidden until a value is set.
        /// </summary>
        public static readonly DependencyProperty ApplicationMoreVisibilityProperty = DependencyProperty.Register("ApplicationMoreVisibility", typeof(Visibility), typeof(StatusInfoView), new UIPropertyMetadata(Visibility.Collapsed));

        public Visibility ApplicationMoreVisibility
        {
            get { return (Visibility)GetValue(ApplicationMoreVisibilityProperty); }
            set { SetValue(ApplicationMoreVisibilityProperty, value); }
        }

        public static readonly DependencyProperty EmbeddedMoreVisibilityProperty = DependencyProperty.Register("EmbeddedMoreVisibility", typeof(Visibility), typeof(StatusInfoView), new UIPropertyMetadata(Visibility.Collapsed));

        public Visibility EmbeddedMoreVisibility
        {
            get { return (Visibility)GetValue(EmbeddedMoreVisibilityProperty); }
            set { SetValue(EmbeddedMoreVisibilityProperty, value); }
        }

        public static readonly DependencyProperty OptionMoreVisibilityProperty = DependencyProperty.Register("OptionMoreVisibility", typeof(Visibility), typeof(StatusInfoView), new UIPropertyMetadata(Visibility.Collapsed));

        public Visibility OptionMoreVisibility
        {
            get { return (Visibility)GetValue(OptionMoreVisibilityProperty); }
            set { SetValue(OptionMoreVisibilityProperty, value); }
        }

        public static readonly DependencyProperty ProductMoreVisibilityProperty = DependencyProperty.Register("ProductMoreVisibility", typeof(Visibility), typeof(StatusInfoView), new UIPropertyMetadata(Visibility.Collapsed));

        public Visibility ProductMoreVisibility
        {
            get { return (Visibility)GetValue(ProductMoreVisibilityProperty); }
            set { SetValue(ProductMoreVisibilityProperty, value); }
        }

        /// <summary>
        /// Explicit IView implementation that forwards to the element's own DataContext. Code that
        /// holds only the interface therefore sets the same object the click handlers below cast.
        /// </summary>
        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Casts to DriveStatusBaseViewModel, as the license, options and embedded handlers also
        /// do. A null DataContext, or one of another type, makes the call a no-op.
        /// </summary>
        private void ProductsMore_Click(object sender, RoutedEventArgs e)
        {
            var driveStatusViewModel = DataContext as DriveStatusBaseViewModel;
            if (driveStatusViewModel != null)
                driveStatusViewModel.ShowMoreAboutProducts();
        }

        private void ProductsLicense_Click(object sender, RoutedEventArgs e)
        {
            var driveStatusViewModel = DataContext as DriveStatusBaseViewModel;
            if (driveStatusViewModel != null)
                driveStatusViewModel.ShowLicenseInfo();
        }

        /// <summary>
        /// Unlike the product, option and embedded handlers, this one needs the
        /// DriveStatusViewModel type rather than DriveStatusBaseViewModel.
        /// </summary>
        private void ApplicationMore_Click(object sender, RoutedEventArgs e)
        {
            var driveStatusViewModel = DataContext as DriveStatusViewModel;
            if (driveStatusViewModel != null)
                driveStatusViewModel.ShowApplicationMoreData();
        }

        private void OptionsMore_Click(object sender, RoutedEventArgs e)
        {
            var driveStatusViewModel = DataContext as DriveStatusBaseViewModel;
            if (driveStatusViewModel != null)
                driveStatusViewModel.ShowMoreAboutOptions();
        }

        private void EmbeddedMore_Click(object sender, RoutedEventArgs e)
        {
            var driveStatusViewModel = DataContext as DriveStatusBaseViewModel;
            if (driveStatusViewModel != null)
                driveStatusViewModel.ShowMoreAboutEmbedded();
        }

        /// <summary>
        /// Passes the text box content exactly as entered; nothing here trims it or checks it for
        /// empty text.
        /// </summary>
        private void setName_Click(object sender, RoutedEventArgs e)
        {
            var driveStatusViewModel = DataContext as DriveStatusViewModel;
            if (driveStatusViewModel != null)
                driveStatusViewModel.SetDriveName(DriveName.Text);
        }

        private void setTime_Click(object sender, RoutedEventArgs e)
        {
            var driveStatusViewModel = DataContext as DriveStatusViewModel;
            // The edit box value is nullable. An empty box leaves HasValue false, so nothing is
            // written and the displayed time stays unchanged.
            DateTime? dateTimeValue = dateTimeEditBox.Value;
            if (dateTimeValue.HasValue && driveStatusViewModel != null)
            {
                DateTime value = dateTimeValue.Value;
                // Assigning the property hands the chosen time to the view model. After a
                // one-second pause, the refresh below shows the view model's string form of the
                // time, not the raw edit box value.
                driveStatusViewModel.ActiveDriveTime = value;

                Thread.Sleep(1000);
                UpdateActiveDriveTime();
            }
        }

        /// <summary>
        /// Writes the DriveTime text directly rather than through a binding. It is only refreshed
        /// when called, as setTime_Click does, and it stays unchanged when DataContext is not a
        /// DriveStatusViewModel.
        /// </summary>
        private void UpdateActiveDriveTime()
        {
            var driveStatusViewModel = DataContext as DriveStatusViewModel;
            if (driveStatusViewModel != null)
                DriveTime.Text = driveStatusViewModel.ActiveDriveTimeAsString;
        }

        private void MainControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void MainControl_Unloaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
