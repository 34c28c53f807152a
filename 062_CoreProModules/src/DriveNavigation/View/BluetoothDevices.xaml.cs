/*
 * Code-behind for a user control that shows a popup of functions for the drive attached to the
 * view model and sends the chosen function on as an activation request. The menu button fills the
 * popup header and data context from the attached drive and opens the popup only while the drive
 * is connected, subscribing to its connection changes. Action buttons send the request through the
 * view model's navigation manager and then close the popup. Closing runs on the application
 * dispatcher, unsubscribes from the drive, clears the popup's data context and hides it, so a
 * disconnect event also closes it.
 */
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.DriveNavigation;
using Core.Utils;
using CorePro.Modules.DriveNavigation.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace CorePro.Modules.DriveNavigation.View
{
    /// <summary>
    /// Interaction logic for BluetoothDevices.xaml
    /// </summary>
    public partial class BluetoothDevices : UserControl
    {
        /// <summary>
        /// Names up to this length are shown unchanged; longer names are shortened with this value
        /// as the basis for the kept lengths.
        /// </summary>
        private const int MaxHeaderLength = 30;

        private static readonly string TruncationMarker = "";

        /// <summary>
        /// Used to compare an action's name with the localized disconnect text.
        /// </summary>
        private readonly ILocalizationProvider localizationProvider;

        public BluetoothDevices()
        {
            InitializeComponent();
            localizationProvider = Resources.TryFindResource(Core.Lib.Tag.Tags.LocalizationProviderTag) as ILocalizationProvider;
            // The resource must be present and implement the interface, otherwise the field is
            // null when this call is made.
            localizationProvider.Initialize(FactoryInstanceContainer.EventAggregator, this);
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void ActionListView_accessCommand(object sender, RoutedEventArgs e)
        {
        }

        private void btnMenu_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button == null)
            {
                return;
            }

            // The DataContext must be a DriveNavigationProViewModel for this cast to yield a
            // drive.
            Core.Modules.DriveNavigation.IDriveNavigationDrive drive =
                (this.DataContext as DriveNavigationProViewModel).AttachedDrive;
            if (drive == null)
            {
                return;
            }

            // Update the popup header with the current drive name
            popupHeader.Text = ShowDriveHeader(drive);
            // The data context is set even for a disconnected drive, in which case the popup stays
            // closed; ResetDriveFunctionPopup later reads it to unsubscribe.
            driveFunctionPopup.DataContext = drive;

            if (drive.IsConnected)
            {
                // Removing before adding keeps a single subscription when the menu is opened again
                // for the same drive.
                drive.ConnectionChanged -= Drive_ConnectionChanged;
                drive.ConnectionChanged += Drive_ConnectionChanged;
                driveFunctionPopup.PlacementTarget = button;
                driveFunctionPopup.VerticalOffset = -16;
                driveFunctionPopup.IsOpen = true;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ClosePopup();
        }

        private void ClosePopup()
        {
            // Invoke runs the reset on the application's dispatcher thread and waits, so this can
            // be called from a connection event raised on any thread.
            Application.Current.Dispatcher.Invoke(new Action(ResetDriveFunctionPopup));
        }

        private void btnAction_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (null != button)
            {
                Core.Modules.DriveNavigation.IDriveNavigationDriveItem driveItem = button.DataContext as Core.Modules.DriveNavigation.IDriveNavigationDriveItem;
                if (driveItem != null && driveItem.Parent != null)
                {
                    // A disconnect is refused while the active drive reports that a long operation
                    // prevents it; returning here skips the close, so the popup stays open.
                    if (localizationProvider.GetTranslation(Core.Lib.Tag.LocalizationTags.Disconnect) == driveItem.Name
                        && InstanceContainer.ActiveDriveService != null
                        && InstanceContainer.ActiveDriveService.ActiveDrive != null
                        && InstanceContainer.ActiveDriveService.ActiveDrive.LongOperationPrevented())
                    {
                        return;
                    }

                    // Only a parent of the concrete drive class supplies the channel and node for
                    // the request; other parents skip the request but the popup still closes.
                    Core.Modules.DriveNavigation.DriveNavigationDrive d = driveItem.Parent as Core.Modules.DriveNavigation.DriveNavigationDrive;
                    if (d != null)
                    {
                        (this.DataContext as CorePro.Modules.DriveNavigation.ViewModel.DriveNavigationProViewModel).navigationManager.FireActivationRequestOnBluetoothDrive(d.Channel, d.DriveNode, ((Core.Modules.DriveNavigation.IDriveNavigationDriveItem)driveItem.Parent).ActionParameter1, driveItem.Name);
                    }
                }
            }

            // Reached after every action, including when the button or item is missing.
            btnClose_Click(sender, e);
        }

        private void ResetDriveFunctionPopup()
        {
            Core.Modules.DriveNavigation.IDriveNavigationDrive drive = driveFunctionPopup.DataContext as Core.Modules.DriveNavigation.IDriveNavigationDrive;
            if (drive != null)
            {
                drive.ConnectionChanged -= Drive_ConnectionChanged;
            }
            driveFunctionPopup.DataContext = null;
            driveFunctionPopup.IsOpen = false;
        }

        private void Drive_ConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            if (e != null)
            {
                // Any value other than true closes the popup; a connect notification leaves it
                // open.
                if (e.IsConnected != true)
                {
                    ClosePopup();
                }
            }
        }

        /// <summary>
        /// Shortens a long drive name for the popup header, keeping the
        /// trailing part enclosed in braces where there is one.
        /// </summary>
        private static string ShowDriveHeader(IDriveNavigationDriveItem drive)
        {
            string headerString = drive.Name;
            if (string.IsNullOrEmpty(headerString))
                return headerString;

            if (headerString.Length <= MaxHeaderLength)
                return headerString;

            try
            {
                int start = -1;
                int end = -1;
                // The kept part starts at the second-to-last opening brace, searched before the
                // last one, and both braces must lie after index 0.
                int lastOpen = headerString.LastIndexOf('{');
                if (lastOpen > 0)
                {
                    start = headerString.LastIndexOf('{', lastOpen - 1);
                    if (start > 0)
                    {
                        end = headerString.LastIndexOf('}');
                    }
                }

                if (start > 0 && end > 0 && start < end)
                {
                    // For a 40-character name with start 30 and end 39, end minus start is 9, so
                    // 17 leading characters are kept, then the marker, then the 10 characters from
                    // index 30 through the closing brace. If end minus start exceeds 26 the length
                    // is negative, Substring throws and the catch restores the full name.
                    headerString = headerString.Substring(0, MaxHeaderLength - 3 - (end - start) - 1)
                        + TruncationMarker
                        + headerString.Substring(start, end - start + 1);
                }
                else
                {
                    // Without such a brace pair, the first 27 characters are kept, followed by the
                    // marker.
                    headerString = headerString.Substring(0, MaxHeaderLength - 3) + TruncationMarker;
                }
            }
            catch
            {
                // Any failure while shortening falls back to the unshortened name.
                headerString = drive.Name;
            }

            return headerString;
        }
    }
}
