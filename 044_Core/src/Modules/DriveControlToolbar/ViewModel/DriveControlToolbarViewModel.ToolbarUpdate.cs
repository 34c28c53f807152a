/*
 * Refreshes the drive control toolbar from the active drive's command table. UpdateActiveDrive
 * gets the active drive from the drive service. When the drive has changed, or a refresh is
 * forced, it resubscribes drive events and calls UpdateDriveControlToolbar. That method restores
 * button states and returns early when there is no drive or view. It also stops after IsLocalMode
 * if the drive refuses local requests. Otherwise each control group is shown or collapsed
 * depending on whether the adapter container's answer for its command differs from NotAvailable,
 * and visible groups take their style, icon and translated label from further lookups.
 */
using DRAVEVIO.Drives.DriveBase;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.DriveControlToolbar.View;
using Core.Services;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Core.Modules.DriveControlToolbar.ViewModel
{
    public partial class DriveControlToolbarViewModel : ViewModelBase<DriveControlToolbarView>, IDisposable, IDriveControlToolbarManager
    {
        #region Private Methods
        /// <summary>
        /// Returns true when the drive refuses local control requests, after disabling every
        /// toolbar control except fault reset. Callers must stop updating on true,
        /// or later steps would turn the start and local-control buttons back on.
        /// </summary>
        private Boolean IsLocalMode(IActiveDrive activeDrive)
        {
            // When the drive accepts local requests, no view property is touched here and the
            // caller goes on with the full rebuild.
            if (!activeDrive.IsLocalRequestDisabled)
                return false;

            // Only IsEnabled changes in this block; visibility stays as the last rebuild left it,
            // so controls for unsupported commands remain collapsed.
            View.btnLocalControl.IsEnabled = false;
            View.txtLocalControl.IsEnabled = false;
            View.StartButton.IsEnabled = false;
            View.txtStart.IsEnabled = false;
            View.StopButton.IsEnabled = false;
            View.txtStop.IsEnabled = false;
            View.CoastStopButton.IsEnabled = false;
            View.txtCoast.IsEnabled = false;
            View.btnSetReference.IsEnabled = false;
            View.txtReference.IsEnabled = false;
            View.tbxReference.IsEnabled = false;
            View.txtActiveReference.IsEnabled = false;
            View.tbxActiveReference.IsEnabled = false;
            View.btnStep.IsEnabled = false;
            View.btnStepConf.IsEnabled = false;
            View.txtStep.IsEnabled = false;
            return true;
        }

        /// <summary>
        /// Rebuilds the toolbar for _activeDrive, one section per control group. Each section asks
        /// _driveAdapterContainer.FindItem for a command key and compares the answer with
        /// NotAvailable using String.Compare. An equal answer collapses the group. Any other
        /// string, including null, shows it, because String.Compare with exactly one null argument
        /// is nonzero.
        /// </summary>
        private void UpdateDriveControlToolbar()
        {
            // Runs before the null checks, so it happens even when there is no drive or no view
            // yet.
            RestoreButtonStates();

            if (_activeDrive == null || View == null)
                return;

            if (IsLocalMode(_activeDrive))
                return;

            // Direct cast: a non-null properties object of another type throws
            // InvalidCastException here and aborts the rest of the rebuild.
            DriveProperties driveProperties = (DriveProperties)_activeDrive.DriveProperties;

            // Every section reuses cmd and commandIcon but assigns each one before reading it, so
            // no value carries over from one group to the next.
            string cmd = String.Empty;
            UserControl commandIcon = null;

            // Local control button
            if (String.Compare(_driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.LocalControl), DriveCommand.DriveCmdNames.NotAvailable) != 0)
            {
                // FindResource throws when the looked-up key is not a known resource, and that
                // call sits outside any try block. Only a resource that exists but is not a Style
                // yields null through the as cast, and that leaves the button's current style in
                // place.
                Style buttonStyle = View.FindResource(_driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.LocalControlStyle)) as Style;
                if (buttonStyle != null)
                {
                    // A style that fails to apply is ignored and the button keeps whatever style
                    // it had.
                    try
                    {
                        View.btnLocalControl.Style = buttonStyle;
                    }
                    catch
                    {
                        ;
                    }
                }
                // A null or empty label key leaves the label showing its previous text.
                cmd = _driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.LocalControlText);
                if (!String.IsNullOrEmpty(cmd))
                {
                    try
                    {
                        // Formatting with a lone {0} yields the key text itself. If the
                        // translation call throws, the exception is swallowed and the old text
                        // stays.
                        View.txtLocalControl.Text = loc.GetTranslation(String.Format("{0}", cmd));
                    }
                    catch
                    {
                        ;
                    }
                }
                View.btnLocalControl.Visibility = Visibility.Visible;
                View.txtLocalControl.Visibility = Visibility.Visible;
                // These writes turn the local-control pair back on after an earlier pass through
                // IsLocalMode disabled it. Only the local-control and start pairs are re-enabled
                // in this method.
                if (!View.btnLocalControl.IsEnabled)
                    View.btnLocalControl.IsEnabled = true;
                if (!View.txtLocalControl.IsEnabled)
                    View.txtLocalControl.IsEnabled = true;
            }
            else
            {
                View.btnLocalControl.Visibility = Visibility.Collapsed;
                View.txtLocalControl.Visibility = Visibility.Collapsed;
            }

            // Reset Fault button
            if (String.Compare(_driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.FaultReset), DriveCommand.DriveCmdNames.NotAvailable) != 0)
            {
                cmd = _driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.FaultResetIcon);
                // The direct cast lets null through, which keeps the button's existing content. It
                // throws InvalidCastException if the returned icon is some other type, and this
                // cast is not wrapped in a try block.
                commandIcon = (UserControl)_iconContainer.GetIconByName(cmd);
                if (commandIcon != null)
                    View.btnResetFault.Content = commandIcon;
                cmd = _driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.FaultResetText);
                if (!String.IsNullOrEmpty(cmd))
                {
                    try
                    {
                        View.txtResetFault.Text = loc.GetTranslation(String.Format("{0}", cmd));
                    }
                    catch
                    {
                        ;
                    }
                }
                View.btnResetFault.Visibility = Visibility.Visible;
                View.txtResetFault.Visibility = Visibility.Visible;
            }
            else
            {
                View.btnResetFault.Visibility = Visibility.Collapsed;
                View.txtResetFault.Visibility = Visibility.Collapsed;
            }

            // Start button
            if (String.Compare(_driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.Start), DriveCommand.DriveCmdNames.NotAvailable) != 0)
            {
                cmd = _driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.StartIcon);
                commandIcon = (UserControl)_iconContainer.GetIconByName(cmd);
                if (commandIcon != null)
                    View.StartButton.Content = commandIcon;
                cmd = _driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.StartText);
                if (!String.IsNullOrEmpty(cmd))
                {
                    try
                    {
                        View.txtStart.Text = loc.GetTranslation(String.Format("{0}", cmd));
                    }
                    catch
                    {
                        ;
                    }
                }
                View.StartButton.Visibility = Visibility.Visible;
                View.txtStart.Visibility = Visibility.Visible;
                // Same re-enable step as the local-control pair, undoing the IsLocalMode disable
                // once the drive accepts local requests again.
                if (!View.StartButton.IsEnabled)
                    View.StartButton.IsEnabled = true;
                if (!View.txtStart.IsEnabled)
                    View.txtStart.IsEnabled = true;
            }
            else
            {
                View.StartButton.Visibility = Visibility.Collapsed;
                View.txtStart.Visibility = Visibility.Collapsed;
            }

            // Stop button
            if (String.Compare(_driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.Stop), DriveCommand.DriveCmdNames.NotAvailable) != 0)
            {
                // This section sets no IsEnabled value for StopButton or txtStop. If IsLocalMode
                // disabled them earlier, they stay disabled here; the same holds for the coast,
                // reference and step controls below.
                cmd = _driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.StopText);
                if (!String.IsNullOrEmpty(cmd))
                {
                    try
                    {
                        View.txtStop.Text = loc.GetTranslation(String.Format("{0}", cmd));
                    }
                    catch
                    {
                        ;
                    }
                }
                cmd = _driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.StopIcon);
                commandIcon = (UserControl)_iconContainer.GetIconByName(cmd);
                if (commandIcon != null)
                    View.StopButton.Content = commandIcon;
                View.StopButton.Visibility = Visibility.Visible;
                View.txtStop.Visibility = Visibility.Visible;
            }
            else
            {
                View.StopButton.Visibility = Visibility.Collapsed;
                View.txtStop.Visibility = Visibility.Collapsed;
            }

            // Coast button
            if (String.Compare(_driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.CoastInhibit), DriveCommand.DriveCmdNames.NotAvailable) != 0)
            {
                // Label before icon here, the reverse of the start section; the order makes no
                // difference, since the two lookups are independent.
                cmd = _driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.CoastInhibitText);
                if (!String.IsNullOrEmpty(cmd))
                {
                    try
                    {
                        View.txtCoast.Text = loc.GetTranslation(String.Format("{0}", cmd));
                    }
                    catch
                    {
                        ;
                    }
                }
                cmd = _driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.CoastInhibitIcon);
                commandIcon = (UserControl)_iconContainer.GetIconByName(cmd);
                if (commandIcon != null)
                    View.CoastStopButton.Content = commandIcon;
                View.CoastStopButton.Visibility = Visibility.Visible;
                View.txtCoast.Visibility = Visibility.Visible;
            }
            else
            {
                View.CoastStopButton.Visibility = Visibility.Collapsed;
                View.txtCoast.Visibility = Visibility.Collapsed;
            }

            // Set reference button
            if (String.Compare(_driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.Reference), DriveCommand.DriveCmdNames.NotAvailable) != 0)
            {
                // Three separate lookups fill the reference label, the active-reference label and
                // the button caption. A missing key leaves only its own element unchanged, while
                // all five reference controls share one visibility decision keyed on Reference.
                cmd = _driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.ReferenceText);
                if (!String.IsNullOrEmpty(cmd))
                {
                    try
                    {
                        View.txtReference.Text = loc.GetTranslation(String.Format("{0}", cmd));
                    }
                    catch
                    {
                        ;
                    }
                }
                cmd = _driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.ActiveReferenceText);
                if (!String.IsNullOrEmpty(cmd))
                {
                    try
                    {
                        View.txtActiveReference.Text = loc.GetTranslation(String.Format("{0}", cmd));
                    }
                    catch
                    {
                        ;
                    }
                }
                cmd = _driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.ReferenceButtonText);
                if (!String.IsNullOrEmpty(cmd))
                {
                    try
                    {
                        // The button's Content becomes a plain translated string, replacing
                        // whatever content it held before.
                        View.btnSetReference.Content = loc.GetTranslation(String.Format("{0}", cmd));
                    }
                    catch
                    {
                        ;
                    }
                }
                View.btnSetReference.Visibility = Visibility.Visible;
                View.txtReference.Visibility = Visibility.Visible;
                View.tbxReference.Visibility = Visibility.Visible;
                View.txtActiveReference.Visibility = Visibility.Visible;
                View.tbxActiveReference.Visibility = Visibility.Visible;
            }
            else
            {
                View.btnSetReference.Visibility = Visibility.Collapsed;
                View.txtReference.Visibility = Visibility.Collapsed;
                View.tbxReference.Visibility = Visibility.Collapsed;
                View.txtActiveReference.Visibility = Visibility.Collapsed;
                View.tbxActiveReference.Visibility = Visibility.Collapsed;
            }

            // Step button
            if (String.Compare(_driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.StepConfirm), DriveCommand.DriveCmdNames.NotAvailable) != 0)
            {
                // Both step buttons depend on the StepConfirm command. Only the label text is
                // looked up, so the buttons keep their existing content.
                cmd = _driveAdapterContainer.FindItem(driveProperties, null, DriveCommand.DriveCmdNames.StepConfirmText);
                if (!String.IsNullOrEmpty(cmd))
                {
                    try
                    {
                        View.txtStep.Text = loc.GetTranslation(String.Format("{0}", cmd));
                    }
                    catch
                    {
                        ;
                    }
                }
                View.btnStep.Visibility = Visibility.Visible;
                View.btnStepConf.Visibility = Visibility.Visible;
                View.txtStep.Visibility = Visibility.Visible;
            }
            else
            {
                View.btnStep.Visibility = Visibility.Collapsed;
                View.btnStepConf.Visibility = Visibility.Collapsed;
                View.txtStep.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Compares the service's current drive with _activeDrive using != on an interface type,
        /// which is a reference comparison. For example, with the same drive object and forceUpdate
        /// false, nothing happens. With the same object and forceUpdate true, events are
        /// resubscribed and the toolbar is rebuilt anyway.
        /// </summary>
        private void UpdateActiveDrive(Boolean forceUpdate)
        {
            // The direct cast passes a null result through unchanged; a non-null object that does
            // not implement IActiveDrive throws InvalidCastException.
            IActiveDrive currentDrive = (IActiveDrive)_driveService.GetActiveDrive();
            if (forceUpdate || _activeDrive != currentDrive)
            {
                // The property handlers are reconnected before the toolbar is rebuilt.
                // UpdateDriveControlToolbar reads _activeDrive, which has to refer to the current
                // drive at that point.
                SubscribeToDriveEvents(currentDrive);
                UpdateDriveControlToolbar();
            }
        }
        #endregion
    }
}
