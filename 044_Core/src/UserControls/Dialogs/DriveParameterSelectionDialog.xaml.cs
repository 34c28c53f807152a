/*
 * Modal dialog for picking a drive parameter, either from grouped lists or by typing a dotted
 * address such as "group.index" or "group.index.bit". Clicking a list entry or choosing a bit
 * writes the address into the text box. Each text change re-parses the address, checks its ranges
 * and the optional filters (allowed types, write protection, native data type), and stores a
 * packed address and a validity flag. SelectedItem builds a ParameterDTO from that packed address
 * and the current drive, while SelectedItemBit reports the chosen bit. The drive is given to the
 * constructor or picked from the drive list, and picking a new drive resets the stored address.
 */
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Lib.Interface;
using System.Windows;
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Collections.Generic;
using Core.Lib.BaseClass;
using Core.Lib.Wpf;
using Core.Utils;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Interaktionslogik für DriveParameterSelectionDialog.xaml
    /// </summary>
    public partial class DriveParameterSelectionDialog : ModalDialogControl
    {
        /// <summary>
        /// Defaults to true, so the dialog expects a bit segment unless the constructor copies
        /// false from the view model, which it does only when a drive is passed in.
        /// </summary>
        public static readonly DependencyProperty BitSelectionVisibleProperty =
          DependencyProperty.Register("BitSelectionVisible", typeof(bool),
            typeof(DriveParameterSelectionDialog), new UIPropertyMetadata(true));

        /// <summary>
        /// Switches between the two address forms: with bits shown, the address needs three
        /// segments and the input allows two dots; otherwise two segments and one dot.
        /// </summary>
        public bool BitSelectionVisible
        {
            get => (bool)GetValue(BitSelectionVisibleProperty);
            set => SetValue(BitSelectionVisibleProperty, value);
        }
        /// <summary>
        /// Returns null unless a drive is set, the last address check passed and there is a list
        /// pick or a non-zero packed address. It then unpacks group and index from
        /// parameterParameter bits 16–23 and 8–15, and fills in the name and the drive's address,
        /// channel and node.
        /// </summary>
        public ParameterDTO SelectedItem
        {
            get
            {
                if (selectedDrive == null)
                    return null;

                // parameterAddress is unsigned, so "<= 0" only matches an address that was never
                // stored or was reset to zero.
                if (selectedParameter == null && parameterAddress <= 0)
                    return null;

                // Nur bei gültiger Adresseingabe wird ein Parameter zurückgegeben.
                if (!addressValid)
                    return null;

                DriveParameterSelectionViewModel viewmodel = DataContext as DriveParameterSelectionViewModel;

                int group = 0, index = 0;
                string name = string.Empty;
                ParameterViewModel para = null;

                // Example: "3.12.5" is packed as (3<<16)+(12<<8)+5 = 199685, which gives group 3
                // and index 12 here. The bit in the low byte is not part of the DTO and is read
                // through SelectedItemBit instead.
                group = ((int)parameterAddress & 0xFF0000) >> 16;
                index = ((int)parameterAddress & 0xFF00) >> 8;

                // A list pick at the same group and index supplies the name directly. Any other
                // address has to be looked up in the drive's parameter source.
                if (selectedParameter != null && selectedParameter.Group == group && selectedParameter.Index == index)
                {
                    name = selectedParameter.Name;
                }
                else
                {
                    if (viewmodel == null)
                        return null;

                    // If the lookup throws, the DTO is still returned, but with an empty name;
                    // only a missing source or a missing parameter gives null.
                    try
                    {
                        if (viewmodel.DriveParameterSource == null)
                            return null;

                        para = viewmodel.DriveParameterSource.GetParameterViewModel(group, index);

                        if (para == null)
                            return null;

                        name = para.Name;
                    }
                    catch
                    {
                        name = string.Empty;
                    }
                }

                var parameter = new ParameterDTO
                {
                    Group = group,
                    Index = index,
                    Name = name,
                    SourceName = selectedDrive.DriveAddress,
                    Type = InstanceContainer.Localization.GetTranslation("Parameter"),
                    Channel = selectedDrive.Channel,
                    Node = selectedDrive.DriveNode
                };

                return parameter; 
            }
        }
        /// <summary>
        /// Holds whatever selectedBit last received: a list click, a bit combo box, or the third
        /// segment of a typed address. Null means no bit.
        /// </summary>
        public int? SelectedItemBit
        {
            get
            {
                return selectedBit;
            }
            private set
            {

            }
        }
        #region private Member
        /// <summary>
        /// Set by the constructor or by DriveList_SelectionChanged; while it is null, SelectedItem
        /// always returns null.
        /// </summary>
        IUiDrive selectedDrive;
        /// <summary>
        /// Null means no type filter. A non-null list limits the filter check and group loading to
        /// these parameter types.
        /// </summary>
        List<DriveParameterType> allowedParameterTypes;  
        bool filterWriteProtected;
        /// <summary>
        /// Set only by txtParAddr_TextChanged, and cleared when the drive changes.
        /// </summary>
        bool addressValid;
        /// <summary>
        /// Packed as group&lt;&lt;16 | index&lt;&lt;8 | bit, and written only after
        /// ValidateParameterAddress has passed every check.
        /// </summary>
        uint parameterAddress;
        ParameterNativeDataType? nativeType;
        /// <summary>
        /// The list entry whose bit selector was last made visible, so that the selector can be
        /// hidden again when another entry is selected.
        /// </summary>
        BitPointerParameter lastBitPointer;
        int? selectedBit;
        ParameterViewModel selectedParameter;
        #endregion
        /// <summary>
        /// When a drive is given, the drive picker is hidden, but the drive, data source and
        /// pre-selected address are applied only if a view model is also given. Setting
        /// txtParAddr.Text fires TextChanged, so a pre-selected address is validated straight away.
        /// </summary>
        public DriveParameterSelectionDialog(DriveParameterSelectionViewModel viewmodel,
                   IUiDrive drive = null, List<DriveParameterType> allowed_parameter_types = null,
                   bool filter_write_protected = false, ParameterNativeDataType? native_type = null, string preSelParAddr = null)
        {
            InitializeComponent();

            this.allowedParameterTypes = allowed_parameter_types;
            this.filterWriteProtected = filter_write_protected;
            this.nativeType = native_type;

            // Abschnitt, für die Auswahl eines vorliegenden Antriebs ausblenden.
            if (drive != null)
            {
                this.panelDriveSelection.Visibility = System.Windows.Visibility.Collapsed;

                if (viewmodel != null)
                {
                    this.BitSelectionVisible = viewmodel.BitSelectionVisibility;

                    viewmodel.SetParameterDataSource(drive);
                    this.DataContext = viewmodel;
                    this.selectedDrive = drive;

                    if (!string.IsNullOrEmpty(preSelParAddr))
                    {
                        txtParAddr.Text = preSelParAddr;
                    }
                }
            }

            // Without a preset drive the view model still becomes the DataContext, and the drive
            // is chosen later from DriveList.
            if (drive == null && viewmodel != null)
                this.DataContext = viewmodel;

            this.UpdateTexts();
        }
        /// <summary>
        /// Points the view model's parameter source at the newly picked drive and clears the stored
        /// address, validity flag and list pick, so SelectedItem returns null until the text is
        /// validated again for this drive.
        /// </summary>
        private void DriveList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var driveToUse = this.DriveList.SelectedItem as IUiDrive;

            var vm = this.DataContext as DriveParameterSelectionViewModel;

            if (driveToUse != null)
            {
                if (vm != null)
                {
                    vm.SetParameterDataSource(driveToUse);
                    this.selectedDrive = driveToUse;
                    this.addressValid = false;
                    this.parameterAddress = 0;
                    this.selectedParameter = null;
                }
            }   
        }
        /// <summary>
        /// Returns false when there is no view model, no parameter source or no such parameter.
        /// Otherwise the parameter must match one of the allowed types (an empty list lets
        /// everything through), must not be locked, read-only or a signal when write-protected
        /// parameters are filtered out, and must have the requested native data type if one is set.
        /// </summary>
        public bool validateParameterByFilter(uint grp, uint index)
        {
            bool found = true;

            ParameterViewModel para = null;
            var vm = this.DataContext as DriveParameterSelectionViewModel;

            if (vm == null)
                return false;

            if (vm.DriveParameterSource != null)
            {
                para = vm.DriveParameterSource.GetParameterViewModel((int)grp, (int)index);
            }
            else
                return false;

            if (para == null)
            {
                // Parameter not found in parameter viewmodel
                return false;
            }

            if (allowedParameterTypes != null)
            {
                foreach (var p in allowedParameterTypes)
                {
                    if (para.Parameter.Type == p)
                    {
                        // param type found and ok
                        found = true;
                        break;
                    }
                    else
                    {
                        // param type not ok, check next 
                        found = false;
                    }
                }
            }

            if (found && filterWriteProtected)
            {
                if (para.IsLocked)
                {
                    // Parameter is password protected
                    found = false;
                }
                else if (para.IsReadOnly)
                {
                    // Parameter is writeprotected
                    found = false;
                }
                else if (para.IsSignal)
                {
                    found = false;
                }
            }

            if (found && nativeType != null)
            {
                if (para.Parameter.NativeDataType != nativeType)
                {
                    found = false;
                }
            }

            return found;
        }
        /// <summary>
        /// Runs on the mouse-up over a list row. It walks up from the clicked element to its
        /// ListViewItem, records that row's parameter, and reads the bit from the combo box inside
        /// the row, where index 0 or no selection means no bit.
        /// </summary>
        private void ListViewItem_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ListViewItem item = FindParent(e.OriginalSource as DependencyObject, typeof(ListViewItem)) as ListViewItem;

            if (item == null)
                return;

            // Assumes that every row's Content is a BitPointerParameter; any other content makes
            // this cast throw.
            selectedParameter = ((BitPointerParameter)item.Content).ParameterViewModel;

            ComboBox bitBox = WpfTreeStructureExplorer.GetVisualChild<ComboBox>(item);

            if (bitBox == null)
                return;

            if (bitBox.SelectedIndex <= 0)
            {
                selectedBit = null;
                return;
            }

            var bitValue = bitBox.SelectedItem as PointerEditorViewModel.BitValue;

            if (bitValue != null)
                selectedBit = bitValue.BitNumber;
        }
        /// <summary>
        /// Returns the nearest element of the given type, starting with the child itself and then
        /// walking up the visual tree. Returns null if no ancestor matches.
        /// </summary>
        private DependencyObject FindParent(DependencyObject child, Type parentType)
        {
            DependencyObject current = child;

            while (current != null)
            {
                if (parentType.IsInstanceOfType(current))
                    return current;

                current = VisualTreeHelper.GetParent(current);
            }

            return null;
        }
        /// <summary>
        /// Hides the bit selector of the previously selected row and clears the bit when the
        /// selection moves to another row, then writes "group.index" into the text box. Because
        /// TextChanged validates this, with bits shown the two-segment text fails until a bit is
        /// chosen.
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListView lv = sender as ListView;
            BitPointerParameter selBip = null;
            string parAddr = null;

            if (lv == null)
                return;

            selBip = lv.SelectedItem as BitPointerParameter;

            if (selBip == null)
                return;

            if (lastBitPointer == null)
            {
                // The first selection has no previous row to hide, so only the bit is cleared.
                selectedBit = null;
            }
            else if (!ReferenceEquals(selBip, lastBitPointer))
            {
                lastBitPointer.Visible = false;
                selectedBit = null;
            }

            if (this.BitSelectionVisible)
                selBip.Visible = true;

            selectedParameter = selBip.ParameterViewModel;

            int grp = selBip.ParameterViewModel.Group;
            parAddr = grp.ToString() + "." + selBip.ParameterViewModel.Index.ToString();

            if (this.BitSelectionVisible && selectedBit != null)
            {
                parAddr = parAddr + "." + selectedBit.ToString();
            }

            txtParAddr.Text = parAddr;
            lastBitPointer = selBip;
        }
        /// <summary>
        /// Clears the selection of the group list right away, so no group row stays highlighted.
        /// </summary>
        private void bitEditParameterGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListView list = sender as ListView;

            if (list != null)
                list.SelectedIndex = -1;
        }
        /// <summary>
        /// Stores the chosen bit and, when bits are shown and a parameter is picked, rewrites the
        /// text to "group.index.bit", which triggers validation again.
        /// </summary>
        private void BitComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;

            if (box == null)
                return;

            var bitValue = box.SelectedItem as PointerEditorViewModel.BitValue;

            if (bitValue != null)
            {
                selectedBit = bitValue.BitNumber;

                if (this.BitSelectionVisible && selectedParameter != null)
                    txtParAddr.Text = selectedParameter.Group.ToString() + "." + selectedParameter.Index.ToString() + "." + selectedBit.ToString();
            }
        }
        /// <summary>
        /// Checks the split address and returns true only after storing the packed address. Extra
        /// segments are ignored. A trailing dot, as in "3.", leaves an empty segment that fails to
        /// parse.
        /// </summary>
        private bool ValidateParameterAddress(string[] Spar)
        {
            int min = 2;

            if (Spar == null)
                return false;

            if (this.BitSelectionVisible)
                min = 3;

            if (Spar.Length < min)
            {
                txtParAddr.Background = System.Windows.Media.Brushes.LightPink;
                return false;
            }

            txtParAddr.Background = System.Windows.Media.Brushes.White;

            uint grp;
            uint index;
            uint pbit = 0;

            if (!uint.TryParse(Spar[0], out grp))
            {
                txtParAddr.Background = System.Windows.Media.Brushes.LightPink;
                return false;
            }

            if (!uint.TryParse(Spar[1], out index))
            {
                txtParAddr.Background = System.Windows.Media.Brushes.LightPink;
                return false;
            }

            if (this.BitSelectionVisible)
            {
                if (!uint.TryParse(Spar[2], out pbit))
                {
                    txtParAddr.Background = System.Windows.Media.Brushes.LightPink;
                    return false;
                }

                // The bit is limited to 0–31. selectedBit is updated here even if the group or
                // index checks below fail afterwards.
                if (pbit <= 31)
                {
                    this.selectedBit = (int)pbit;
                }
                else
                {
                    txtParAddr.Background = System.Windows.Media.Brushes.LightPink;
                    return false;
                }
            }

            // Group and index each have to fit into one byte, because they are packed into bits
            // 16–23 and 8–15.
            if (grp > 0xFF)
            {
                txtParAddr.Background = System.Windows.Media.Brushes.LightPink;
                return false;
            }

            if (index > 0xFF)
            {
                txtParAddr.Background = System.Windows.Media.Brushes.LightPink;
                return false;
            }

            if (!validateParameterByFilter(grp, index))
            {
                txtParAddr.Background = System.Windows.Media.Brushes.LightCyan;
                return false;
            }

            // With bits hidden, pbit stays 0, so "3.12" packs to 199680.
            this.parameterAddress = (grp << 16) + (index << 8) + pbit;
            return true;
        }
        /// <summary>
        /// Fills both labels from the localization service; runs once at the end of the
        /// constructor.
        /// </summary>
        private void UpdateTexts()
        {
            string langString;

            langString = InstanceContainer.Localization.GetTranslation("DriveComboboxTitle");
            this.lblDrive.Text = langString;

            langString = InstanceContainer.Localization.GetTranslation("ManualTitle");
            this.lblManualEdit.Content = langString;
        }
        /// <summary>
        /// Loads a group's parameters only when its expander opens. If any filter is set, the
        /// filtering load is used with the same filters that validateParameterByFilter applies to
        /// typed addresses.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            Expander exp = sender as Expander;

            if (exp == null)
                return;

            BitPointerGroup bpg = exp.DataContext as BitPointerGroup;

            if (bpg == null)
                return;

            if (allowedParameterTypes != null || filterWriteProtected || nativeType != null)
            {
                bpg.LoadAndFilterParameters(allowedParameterTypes, filterWriteProtected, nativeType);
            }
            else
                bpg.LoadParameters();

        }
        /// <summary>
        /// Accepts only a single digit or a dot, so any input event that carries more than one
        /// character is rejected.
        /// </summary>
        private bool IsTextAllowed(string text)
        {
            if (text == "0" || text == "1" || text == "2" || text == "3" || text == "4" ||
                text == "5" || text == "6" || text == "7" || text == "8" || text == "9" ||
                text == ".")
                return true;
            else
                return false;
        }    
        /// <summary>
        /// Blocks characters that are not allowed and caps the number of dots. It counts the dots
        /// already in the text plus the one being typed: with bits shown "3.12" can take a second
        /// dot, but "3.12.5" cannot take a third. The count ignores the caret position and any
        /// selected text.
        /// </summary>
        private void txtParAddr_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!IsTextAllowed(e.Text))
            {
                e.Handled = true; // Prevent Key Input
                return;
            }

            TextBox t = sender as TextBox;

            if (t == null)
                return;

            int segCounter = 0;

            foreach (char sign in t.Text)
            {
                if (sign == '.')
                    segCounter = segCounter + 1;
            }

            if (e.Text == ".") // Wenn ein Punkt eingegeben wird
                segCounter = segCounter + 1;

            if (BitSelectionVisible)
            {
                if (segCounter > 2)
                    e.Handled = true;
            }
            else
            {
                if (segCounter > 1)
                    e.Handled = true;
            }
        }
        /// <summary>
        /// Re-validates the whole text after every change and keeps addressValid in step with it,
        /// which decides whether SelectedItem can return a parameter.
        /// </summary>
        private void txtParAddr_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox t = sender as TextBox;

            if (t != null)
            {
                string[] Spar;
                Spar = t.Text.Split('.');

                // Wenn die Eingabe mit der realen Parameterliste korreliert, soll ein Parameter zurückgegeben werden.
                if (ValidateParameterAddress(Spar))
                {
                    addressValid = true;
                    txtParAddr.Background = System.Windows.Media.Brushes.White;
                }
                else
                {
                    txtParAddr.Background = System.Windows.Media.Brushes.LightPink;
                    addressValid = false;
                }

                return;

            }
        }
    }
}
