/*
 * Collects a license key typed or pasted into seven textboxes, checks it with the license manager
 * and hands the joined key back to the caller. The two public entry points reset the boxes and
 * captions, attach a paste handler to every box only for the span of the CreateCustomWindow call,
 * then return the result field. Submit and the cancel button set that field before closing. In
 * import mode a cancel button is shown and a failed submit still closes the dialog, which then
 * reports the cancel marker. The per-box input handlers filter characters and move focus forward
 * once a box holds five.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Core.Lib;
using Core.Lib.Interface;
using static Core.Lib.Interface.DialogEnums;
using Core.Lib.Localization;
using Core.Utils;
using Core.Utils.Interfaces;
using Microsoft.Win32.SafeHandles;

namespace Core.UserControls.Dialogs
{
    public partial class ActivationDialog : ModalDialogControl
    {
        /// <summary>
        /// Returned in place of a key when the user cancels, or when the import dialog ends with no
        /// key stored.
        /// </summary>
        public const string CancelResult = "cancelled";

        /// <summary>
        /// Set by Submit and CancelBtnClicked and read by both entry points after the window call
        /// returns.
        /// </summary>
        internal string result;

        /// <summary>
        /// Holds k1..k7 in key order; the paste, submit and cleanup code all rely on this order.
        /// </summary>
        private readonly List<TextBox> _licenseTextBoxes;

        private readonly ILicenseManager _licenseManager;

        private readonly LocalizationProvider _localizationProvider;

        /// <summary>
        /// When true, a failed submit still closes the dialog; only ShowImportDialog sets it.
        /// </summary>
        private bool _close;

        public ActivationDialog(ILicenseManager licenseManager, LocalizationProvider localizationProvider)
        {
            InitializeComponent();
            _licenseManager = licenseManager;
            _localizationProvider = localizationProvider;
            _licenseTextBoxes = new List<TextBox> { k1, k2, k3, k4, k5, k6, k7 };
        }

        public string ShowDialog()
        {
            _close = false;
            buttonCancel.Visibility = Visibility.Hidden;

            foreach (var licenseTextBox in _licenseTextBoxes)
            {
                licenseTextBox.Text = "";
            }
            GuideText.Text = _localizationProvider.GetTranslation("Activation_Guide_Import");
            register.Content = _localizationProvider.GetTranslation("Register_Btn");
            ShowButtons = ButtonShowType.None;
            SetValue(CanResizeWithGripProperty, false);

            PasteHandling();
            CreateCustomWindow(null, true, true);
            ClosePasteHandling();

            // Holds the submitted key, the cancel marker, an empty string after a failed submit,
            // or null if no submit or cancel ever ran.
            return result;
        }

        public string ShowImportDialog()
        {
            ShowButtons = ButtonShowType.None;
            SetValue(CanResizeWithGripProperty, false);

            foreach (var licenseTextBox in _licenseTextBoxes)
            {
                licenseTextBox.Text = "";
            }
            GuideText.Text = _localizationProvider.GetTranslation("Activation_Guide_Import");
            register.Content = _localizationProvider.GetTranslation("Register_Btn");
            buttonCancel.Visibility = Visibility.Visible;
            buttonCancel.Content = _localizationProvider.GetTranslation("Cancel_Btn");
            // Lets a failed submit close the window instead of keeping the user in the dialog.
            _close = true;

            PasteHandling();

            try
            {
                // A false return with no stored key, for example after a failed submit cleared
                // result to "", is reported as a cancel.
                if (!CreateCustomWindow(null, true, true) && String.IsNullOrEmpty(result))
                {
                    return CancelResult;
                }
            }
            finally
            {
                // Runs even if the window call throws, so the handlers never stay attached to the
                // boxes.
                ClosePasteHandling();
            }
            return result;
        }

        // Split the pasted text into the parts of the license key and spread them over the textboxes.
        private void ControlPasteHandler(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                string clipboard = e.DataObject.GetData(typeof(string)) as string;

                // Split the clipboard into blocks of 5 characters
                string[] licenseKeys = ActivationDialogHelper.KeyManager(clipboard, 5);

                // Null from the helper leaves every box untouched, but the paste is still
                // cancelled below.
                if (licenseKeys != null)
                {
                    int keyLength = 0;
                    foreach (string licenseKey in licenseKeys)
                    {
                        keyLength += licenseKey.Length;
                    }

                    // Treated as a full key: with blocks of five, 32 characters fill six boxes and
                    // leave 2 characters in the seventh.
                    if (keyLength == 32)
                    {
                        // Put each part of the licence key in the different text block
                        int licenseIndex;
                        for (licenseIndex = 0; licenseIndex < licenseKeys.Length; licenseIndex++)
                        {
                            _licenseTextBoxes[licenseIndex].Text = licenseKeys[licenseIndex];
                        }

                        // The loop ends with licenseIndex equal to the number of blocks, so
                        // licenseIndex - 1 is the last box written.
                        TextBox lastFilled = _licenseTextBoxes[licenseIndex - 1];
                        lastFilled.Focus();
                        lastFilled.CaretIndex = lastFilled.Text.Length;
                    }
                    else if (keyLength > 0)
                    {
                        // Stays 0 if no box has focus, so a partial paste then lands in the first
                        // box.
                        int focusedIndex = 0;
                        for (int i = 0; i < _licenseTextBoxes.Count; i++)
                        {
                            if (_licenseTextBoxes[i].IsFocused)
                            {
                                focusedIndex = i;
                                break;
                            }
                        }

                        TextBox focused = _licenseTextBoxes[focusedIndex];

                        // Not enough space for the paste.
                        if (licenseKeys[0].Length > focused.MaxLength)
                        {
                            // Only the first block is used; Remove keeps the first MaxLength
                            // characters and drops the rest.
                            focused.Text = licenseKeys[0].Remove(focused.MaxLength);
                        }
                        else
                        {
                            focused.Text = licenseKeys[0];
                        }
                        focused.CaretIndex = focused.Text.Length;
                    }
                }
            }

            // Cancelled on every path, so the default paste never inserts the raw clipboard text;
            // only the code above changes the boxes.
            e.CancelCommand();
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This is just a multi textbox control, shape won't impact maintainability negatively")]
        private bool Submit()
        {
            // Cleared first so a failed check leaves "" rather than a key from an earlier attempt.
            result = "";

            var buffer = "";
            foreach (TextBox textBox in _licenseTextBoxes)
            {
                // Blocks are joined with no separator, so the validator gets the bare key
                // characters.
                buffer += textBox.Text;
            }

            // Any empty box stops the submit before the license manager is asked.
            if (_licenseTextBoxes.Exists(x => string.IsNullOrEmpty(x.Text)))
            {
                MessageBox.Show(_localizationProvider.GetTranslation("Input_Invalid_HW_Msg"));
                return false;
            }
            KeyState state = _licenseManager.IsLicenseKeyValid(buffer);
            if (state != KeyState.OK)
            {
                // The license manager supplies the text for whichever non-OK state it returned.
                MessageBox.Show(_licenseManager.GetMessage(state));
                return false;
            }

            result = buffer;

            return true;
        }

        private void SubmitBtnClicked(object sender, RoutedEventArgs e)
        {
            // A valid key closes the dialog with result set; otherwise the window stays open
            // unless _close is set.
            if (Submit())
            {
                Close();
            }
            else if (_close)
            {
                Close();
            }
        }

        private void CancelBtnClicked(object sender, RoutedEventArgs e)
        {
            result = CancelResult;
            Close();
        }

        private void key1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled blocks a character the helper rejects from reaching the box.
            e.Handled = !ActivationDialogHelper.IsInputValid(e.Text);

            // Forwards the event to the dialog's base-class handler, not the textbox's own
            // handler.
            base.OnPreviewTextInput(e);

            if (e.Handled)
            {
                return;
            }

            // Preview runs before the character is added, so this fires once the box already holds
            // five characters.
            if (k1.Text.Length >= 5)
            {
                k2.Focus();
            }
        }

        private void key2_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !ActivationDialogHelper.IsInputValid(e.Text);

            base.OnPreviewTextInput(e);

            if (e.Handled)
            {
                return;
            }

            if (k2.Text.Length >= 5)
            {
                k3.Focus();
            }
        }

        private void key3_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !ActivationDialogHelper.IsInputValid(e.Text);

            base.OnPreviewTextInput(e);

            if (e.Handled)
            {
                return;
            }

            if (k3.Text.Length >= 5)
            {
                k4.Focus();
            }
        }

        private void key4_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !ActivationDialogHelper.IsInputValid(e.Text);

            base.OnPreviewTextInput(e);

            if (e.Handled)
            {
                return;
            }

            if (k4.Text.Length >= 5)
            {
                k5.Focus();
            }
        }

        private void key5_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !ActivationDialogHelper.IsInputValid(e.Text);

            base.OnPreviewTextInput(e);

            if (e.Handled)
            {
                return;
            }

            if (k5.Text.Length >= 5)
            {
                k6.Focus();
            }
        }

        private void key6_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !ActivationDialogHelper.IsInputValid(e.Text);

            base.OnPreviewTextInput(e);

            if (e.Handled)
            {
                return;
            }

            if (k6.Text.Length >= 5)
            {
                k7.Focus();
            }
        }

        private void key7_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The last box has no following box, so it only filters input.
            e.Handled = !Core.Utils.ActivationDialogHelper.IsInputValid(e.Text);
            base.OnPreviewTextInput(e);
        }

        /// <summary>
        /// Undoes PasteHandling; both entry points call it once their window call returns.
        /// </summary>
        private void ClosePasteHandling()
        {
            foreach (TextBox licenseTextbox in _licenseTextBoxes)
            {
                DataObject.RemovePastingHandler(licenseTextbox, ControlPasteHandler);
            }
        }

        /// <summary>
        /// Must be paired with ClosePasteHandling, otherwise the next call adds a second handler to
        /// each box.
        /// </summary>
        private void PasteHandling()
        {
            foreach (TextBox licenseTextbox in _licenseTextBoxes)
            {
                DataObject.AddPastingHandler(licenseTextbox, ControlPasteHandler);
            }
        }
    }
}
