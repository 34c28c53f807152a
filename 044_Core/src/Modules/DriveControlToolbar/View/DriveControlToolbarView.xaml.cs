/*
 * Code-behind for a toolbar whose reference text box shows two popups while it has focus. Focus
 * handlers open and close the popups. Handlers on the main window refresh, hide or restore them
 * when it moves, deactivates or activates, but only while the box is focused. Typing revalidates
 * the text through the view model, and Return sends valid, non-blank text to its
 * SetReferenceCommand.
 */
using Core.Controls;
using Core.Lib.Interface;
using Core.Utils;
using Core.Modules.DriveControlToolbar.ViewModel;
#pragma warning disable CS0618  
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Core.Modules.DriveControlToolbar.View
{
    /// <summary>
    /// Interaction logic for DriveControlToolbarView.xaml
    /// </summary>
    public partial class DriveControlToolbarView : UserControl
    {
        /// <summary>
        /// Localization provider taken from the control's resources and initialized in the
        /// constructor.
        /// </summary>
        private ILocalizationProvider loc;

        public DriveControlToolbarView(IEventAggregator eventAggregator)
        {
            this.InitializeComponent();
            // If the resource is missing or is not an ILocalizationProvider, loc is null and the
            // next line throws.
            loc = FindResource("loc") as ILocalizationProvider;
            loc.Initialize(eventAggregator, this);

            // Keep the popups attached when the main window is moved,
            // and hide or show them when it is deactivated or activated
            Core.Lib.Utils.Helpers.MainWindow.LocationChanged += (o, args) =>
            {
                if (tbxReference.IsFocused)
                {
                    TopPopup.IsOpen = false;
                    // Closing and reopening each popup makes WPF recompute its position, since an
                    // open popup does not follow its owner window when that window moves.
                    TopPopup.IsOpen = true;
                    BottomPopup.IsOpen = false;
                    BottomPopup.IsOpen = true;
                }
            };

            Core.Lib.Utils.Helpers.MainWindow.Deactivated += (o, args) =>
            {
                if (tbxReference.IsFocused)
                {
                    TopPopup.IsOpen = false;
                    BottomPopup.IsOpen = false;
                }
            };

            Core.Lib.Utils.Helpers.MainWindow.Activated += (o, args) =>
            {
                if (tbxReference.IsFocused)
                {
                    TopPopup.IsOpen = true;
                    BottomPopup.IsOpen = true;
                }
            };
        }

        private void tbxReference_GotFocus(object sender, RoutedEventArgs e)
        {
            // Show popups
            if (tbxReference.IsFocused)
            {
                TopPopup.IsOpen = true;
                BottomPopup.IsOpen = true;
            }
        }

        private void tbxReference_KeyDown(object sender, KeyEventArgs e)
        {
            // The == true comparison treats a missing service or drive as not blocked; while the
            // drive is blocked, every key is ignored here.
            if (InstanceContainer.ActiveDriveService?.ActiveDrive?.IsDriveControlBlocked() == true)
            {
                return;
            }

            if (e.Key == Key.Escape)
            {
                // Exit edit mode
                tbxReference.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
            else if (e.Key == Key.Return)
            {
                // Apply new value
                if (DataContext is DriveControlToolbarViewModel viewModel
                    && !string.IsNullOrWhiteSpace(tbxReference.Text)
                    && tbxReference.IsValid)
                {
                    // Blank text, or text marked invalid by tbxReference_TextChanged, never
                    // reaches the command.
                    viewModel.SetReferenceCommand.Execute(tbxReference.Text);
                }
            }
        }

        private void tbxReference_LostFocus(object sender, RoutedEventArgs e)
        {
            TopPopup.IsOpen = false;
            BottomPopup.IsOpen = false;
        }

        private void tbxReference_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool isValid = false;
            if (DataContext is DriveControlToolbarViewModel viewModel)
            {
               isValid = viewModel.IsValidActiveReferenceValue(tbxReference.Text);
            }

            // Without a DriveControlToolbarViewModel as DataContext the text is always marked
            // invalid, which also stops Return from applying it.
            tbxReference.IsValid = isValid;
        }


    }
}
