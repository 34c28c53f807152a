/*
 * A modal dialog that shows a parameter's old value in binary, hex and octal and lets the user
 * enter a new value as binary, hex or plain text, or flip single bits by double-clicking them in a
 * grid. ShowDialog must run first: it creates the BinaryParameterViewModel the handlers use, binds
 * it as DataContext, localizes every label, header and button, and disables editing for locked or
 * read-only parameters. Typed entries reach the view model only when Return is pressed. OK commits
 * through UseEditedValue before closing, while Cancel closes without it.
 */
using Core.Controls;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Utils;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static Core.Modules.ParameterBrowser.ViewModel.PointerEditorViewModel;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Interaction logic for BinaryParameterDialog.xaml
    /// </summary>
    public partial class BinaryParameterDialog : ModalDialogControl, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Created anew on each ShowDialog call and null before it, which is why Refresh_Click
        /// checks it.
        /// </summary>
        private BinaryParameterViewModel _viewModel;

        #endregion

        public new event PropertyChangedEventHandler PropertyChanged;

        public BinaryParameterDialog()
        {
            InitializeComponent();
        }

        #region Functions

        /// <summary>
        /// Show dialog
        /// </summary>
        public bool ShowDialog(ref ParameterViewModel parameterViewModel)
        {
            _viewModel = new BinaryParameterViewModel(parameterViewModel);
            this.DataContext = _viewModel;

            this.ShowButtons = Lib.Interface.DialogEnums.ButtonShowType.Cancel;

            DialogCanResizeWithGrip = false;

            // The caption is the parameter name, followed by " - " and the drive address when the
            // parent source has drive properties, e.g. "Name - Address".
            string title = CreateCaption(parameterViewModel);
            DialogTitle = InstanceContainer.Localization.GetTranslation(this, "DialogTitle") + " - " + title;

            OldValueBin.Text = InstanceContainer.Localization.GetTranslation(this, "OldValueBinary");
            OldValueHex.Text = InstanceContainer.Localization.GetTranslation(this, "OldValueHex");
            OldValueOct.Text = InstanceContainer.Localization.GetTranslation(this, "OldValueOct");
            NewValueBin.Text = InstanceContainer.Localization.GetTranslation(this, "NewValue");

            BitGrid.Columns[0].Header = InstanceContainer.Localization.GetTranslation(this, "Number");
            BitGrid.Columns[1].Header = InstanceContainer.Localization.GetTranslation(this, "Value");
            BitGrid.Columns[2].Header = InstanceContainer.Localization.GetTranslation(this, "Name");

            OK.Content = InstanceContainer.Localization.GetTranslation(this, "OK");
            Cancel.Content = InstanceContainer.Localization.GetTranslation(this, "Cancel");
            Refresh.Content = InstanceContainer.Localization.GetTranslation(this, "Refresh");

            bool isReadOnly = parameterViewModel.IsLocked || parameterViewModel.IsReadOnly;

            if (isReadOnly)
            {
                OK.IsEnabled = false;
                // The grid stays enabled so bits can still be browsed and selected. The
                // double-click handler checks NewBinaryValue.IsEnabled, so bits cannot be toggled.
                BitGrid.IsEnabled = true;
                NewBinaryValue.IsEnabled = false;
                NewHexValue.IsEnabled = false;
                NewValue.IsEnabled = false;
            }

            // The bool handed back to the caller is whatever CreateCustomWindow returns.
            return this.CreateCustomWindow(null, true, true);
        }

        private void _viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(_viewModel != null)
                this.BitGrid.ItemsSource = _viewModel.BitNames;
        }


        #region GUI Events

        private void BitGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Disabled input means read-only mode, so toggling bits is blocked here as well.
            if (!NewBinaryValue.IsEnabled)
                return;

            BitValue selectedBit = this.BitGrid.SelectedItem as BitValue;

            if (selectedBit == null)
                return;

            string valueHex = string.Empty;

            // Rebuilds the whole value by prepending each bit's digit, so the first entry in
            // BitNames becomes the rightmost digit. Example: bits 0, 1, 2 with values "1", "0",
            // "1" and bit 1 selected give "1", then "11", then "111", so ValueBin becomes "0b111".
            foreach(var bitname in _viewModel.BitNames)
            {
                if (bitname.BitNumber != selectedBit.BitNumber)
                {
                    valueHex = bitname.Value + valueHex;
                    continue;
                }

                string act = "0";
                // Only a "0" turns into "1". Any other value turns into "0".
                if (selectedBit.Value == "0")
                    act = "1";

                valueHex = act + valueHex;
            }

            this._viewModel.ValueBin = "0b" + valueHex;
        }

        private void NewHexValue_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Any exception thrown by the ValueHex setter is caught and reported in a message box
            // instead of escaping the key handler.
            if (e.Key != Key.Return) return;
            else try
                {
                    string tempStr = "";
                    tempStr = NewHexValue.Text;
                    // The prefix check ignores case, so "ff", "0xff" and "0XFF" all reach the view
                    // model with a prefix.
                    if (!tempStr.ToLower().StartsWith("0x"))
                        tempStr = "0x" + tempStr;
                    _viewModel.ValueHex = tempStr;
                }
                catch
                {
                    MessageBox.Show("Invalid input for hex value");
                }
        }

        private void NewValue_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            else try
                {
                    // The text is passed on unchanged, with no prefix added.
                    _viewModel.Value = NewValue.Text;
                }
                catch
                {
                    MessageBox.Show("Invalid input for new value");
                }
        }

        private void NewBinaryValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            else try
                {
                    string tempStr = "";
                    tempStr = NewBinaryValue.Text;
                    // The same case-insensitive prefixing as for hex, but with "0b" for binary
                    // input.
                    if (!tempStr.ToLower().StartsWith("0b"))
                        tempStr = "0b" + tempStr;
                    _viewModel.ValueBin = tempStr;
                }
                catch
                {
                    MessageBox.Show("Invalid input for binary value");
                }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // UseEditedValue must run before Close. Cancel_Click skips it, so edits made in the
            // dialog are not applied through it.
            _viewModel.UseEditedValue();
            this.Close();
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            // Refresh is delegated entirely to the view model.
            if (_viewModel != null)
                _viewModel.Refresh();
        }

        #endregion

        /// <summary>
        /// Builds the caption from the parameter name and the drive address
        /// </summary>
        /// <param name="parameterViewModel"></param>
        /// <returns></returns>
        private string CreateCaption(ParameterViewModel parameterViewModel)
        {
            // Avoids touching DriveProperties when either it or ParentParameterSource is null,
            // leaving just the name.
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(parameterViewModel.Name);
            if (parameterViewModel.ParentParameterSource != null && parameterViewModel.ParentParameterSource.DriveProperties != null)
            {
                stringBuilder.Append(" - ").Append(parameterViewModel.ParentParameterSource.DriveProperties.Address);
            }
            return stringBuilder.ToString();
        }
        #endregion
    }
}
