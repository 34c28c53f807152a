/*
 * Keeps an ordered list of package lineup items for a WPF view, checks each new item against rules
 * on common field reports, multipackages and multiplicity, and gives it an identifier built from
 * its board type. Add rejects a failing item by throwing. Add, move and remove then reapply the
 * primary-item rule, and add and remove also refresh the identifier-column flag and each item's
 * master/slave flag. Move and remove act on SelectedItem, and their can-execute checks guard the
 * list bounds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using JetBrains.Annotations;
using DRAVEVIO.DriveStartup.WpfControls.Commands;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.WpfControls.ViewModels
{
    public class LineUpViewModel : INotifyPropertyChanged, IDataErrorInfo
    {
        private readonly bool _showMasterSlaveMode;
        private bool _showIdentyfierColumn;
        private LineupItemViewModel _selectedItem;
        /// <summary>
        /// Backing delegate for PropertyChanged; the event accessors only combine and remove
        /// handlers here.
        /// </summary>
        private PropertyChangedEventHandler _propertyChanged;

        public LineUpViewModel()
        {
            RemovePackageCommand = new RelayCommand(RemovePackage, CanRemovePackage);
            LineupItems = new ObservableCollection<LineupItemViewModel>();
            MoveUpCommand = new RelayCommand(MoveUp, CanMoveUp);
            MoveDownCommand = new RelayCommand(MoveDown, CanMoveDown);
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add => _propertyChanged += value;
            remove => _propertyChanged -= value;
        }

        public string Error { get; private set; }

        /// <summary>
        /// Valid only when exactly one item is primary; SetPrimaryItem can leave none primary when
        /// no item qualifies, which makes this false.
        /// </summary>
        public bool IsValid => LineupItems is not null && LineupItems.Count(x => x.IsPrimary) == 1;

        /// <summary>
        /// OrderByDescending is a stable sort, so the primary item comes first and the others keep
        /// their lineup order.
        /// </summary>
        public List<LineupItemViewModel> Items => LineupItems.OrderByDescending(x => x.IsPrimary).ToList();

        public ObservableCollection<LineupItemViewModel> LineupItems { get; private set; }

        public ICommand MoveDownCommand { get; set; }

        public ICommand MoveUpCommand { get; set; }

        public ICommand RemovePackageCommand { get; set; }

        public LineupItemViewModel SelectedItem
        {
            get => _selectedItem;
            // Raises the change only when a different item is set, unlike ShowIdentyfierColumn,
            // which raises on every assignment.
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    OnPropertyChanged(nameof(SelectedItem));
                }
            }
        }

        public bool ShowIdentyfierColumn
        {
            get => _showIdentyfierColumn;
            set
            {
                _showIdentyfierColumn = value;
                OnPropertyChanged(nameof(ShowIdentyfierColumn));
            }
        }

        /// <summary>
        /// Always null: no per-property validation message is reported through IDataErrorInfo.
        /// </summary>
        public string this[string columnName] => null;

        public void Add(LineupItemViewModel lineupItemViewModel)
        {
            // Built before the item is inserted, so the counts inside exclude the new item itself.
            var identyfier = GenerateIdentyfier(LineupItems, lineupItemViewModel);
            var result = ValidateAdd(lineupItemViewModel);
            if (string.IsNullOrEmpty(result))
            {
                lineupItemViewModel.Identyfier = identyfier;
                // Items carrying more than one software package are marked as not requiring an
                // identifier.
                if (lineupItemViewModel.Package.SoftwarePackages != null
                    && lineupItemViewModel.Package.SoftwarePackages.Count() > 1)
                {
                    lineupItemViewModel.RequiresIdentyfier = false;
                }

                LineupItems.Add(lineupItemViewModel);
                SetPrimaryItem();
            }
            else
            {
                // A rejected item is never inserted, and the primary, column and mode refreshes
                // below are skipped.
                throw new ArgumentException(result);
            }

            SetDriveXIdentyfier();
            UpdateOtherProperties();
        }

        /// <summary>
        /// Returns null when the item is accepted, or a translated message naming the first rule it
        /// breaks.
        /// </summary>
        public string ValidateAdd(LineupItemViewModel lineupItemViewModel)
        {
            if (_showMasterSlaveMode)
            {
                return ValidateBeforeAdd(lineupItemViewModel);
            }

            // The first item of an empty lineup must be allowed to act as master.
            if (!CanBeMaster(lineupItemViewModel) && LineupItems.Count == 0)
            {
                return Translator.Translate("StringCannot_use_multifirmware");
            }

            if (LineupItems.Count == 0)
            {
                return null;
            }

            // Once a common field report is present, only further common field reports
            // are accepted.
            var commonFieldReportsCounter = LineupItems.Count(x => x.Package.IsCommonFieldReport);
            if (commonFieldReportsCounter > 0 && !lineupItemViewModel.Package.IsCommonFieldReport)
            {
                return Translator.Translate("StringCommon_field_report_exist");
            }

            var allCommonFieldReports = LineupItems.All(x => x.Package.IsCommonFieldReport);
            if (commonFieldReportsCounter > 0
                && !allCommonFieldReports
                && lineupItemViewModel.Package.IsCommonFieldReport)
            {
                return Translator.Translate("StringCannot_mix_CF_reports");
            }

            // Rejects a non-report item when any existing item is neither a multipackage nor a
            // common field report.
            if (!LineupItems.All(x => x.Package.Multipackage || x.Package.IsCommonFieldReport)
                && !lineupItemViewModel.Package.IsCommonFieldReport)
            {
                return Translator.Translate("StringCannot_use_single_firmware");
            }

            if (!allCommonFieldReports
                && !lineupItemViewModel.Package.Multipackage
                && !lineupItemViewModel.Package.IsCommonFieldReport)
            {
                return Translator.Translate("StringCannot_use_single_firmware");
            }

            // Multiplicity 0 means no limit; otherwise fewer items of the same Version must
            // already be present. With multiplicity 2, one existing match is accepted and two are
            // rejected.
            var current = LineupItems.Where(item => item.Package.Version == lineupItemViewModel.Package.Version);
            var multiplicity = lineupItemViewModel.Package.Multiplicity;
            if (multiplicity == 0 || multiplicity > current.Count())
            {
                return null;
            }

            return string.Format(Translator.Translate("StringOnly_{0}_package_is_allowed"), multiplicity);
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            _propertyChanged?.Raise(this, new PropertyChangedEventArgs(propertyName));
        }

        private static string GenerateIdentyfier(IEnumerable<LineupItemViewModel> lineupList, object item)
        {
            // Identifiers come from the first software package's board type, with a numeric suffix
            // unless the package has multiplicity 1 and exactly one software package.
            if (((LineupItemViewModel)item).Package.SoftwarePackages?.Any() == true)
            {
                var boardType = ((LineupItemViewModel)item).Package.SoftwarePackages.ElementAt(0).Info.BoardType;
                if (((LineupItemViewModel)item).Package.Multiplicity == 1 && ((LineupItemViewModel)item).Package.SoftwarePackages.Count() == 1)
                {
                    return GetIdentyfierFromBoardType(boardType);
                }
                
                // Counts the software packages across the lineup that share this board type. For
                // board type "PCX" with none present, count is 0 and the result is "MX1"; if one
                // existing item holds two "PCX" packages, count is 2 and the result is "SX3".
                var count = lineupList.Where(x => x.Package.SoftwarePackages != null).SelectMany(x => x.Package.SoftwarePackages).Select(p => p.Info.BoardType).Count(y => y == boardType);
                var additional = count + 1;
                var identyfier = GetIdentyfierFromBoardType(boardType) + additional;
                return count == 0 ? "M" + identyfier : "S" + identyfier;
            }
            
            if (((LineupItemViewModel)item).Package.IsCommonFieldReport)
            {
                var count = lineupList.Count(x => x.Package.IsCommonFieldReport);
                // Common field reports are numbered by how many are already in the lineup,
                // starting at 1.
                return string.Format("{0}{1}", Translator.Translate("StringCF"), count + 1);
            }

            return "M";
        }
        
        private static string GetIdentyfierFromBoardType(object input)
        {
            // The string Replace calls are case-sensitive and run in order before upper-casing, so
            // "PC5a" becomes "5A" while a lower-case "pc" prefix is kept.
            return ((string)input).Replace("PC", "").Replace("PMC", "").ToUpper();
        }

        private bool CanBeMaster(LineupItemViewModel item)
        {
            // Needs a non-null item and package, and the package's CanBeMaster must not be false.
            return item?.Package != null && item.Package.CanBeMaster != false;
        }

        private bool CanBePrimary(LineupItemViewModel item)
        {
            // When SoftwarePackages is null, the lifted comparison is false, so such an item
            // cannot be primary.
            return CanBeMaster(item) && item.Package.SoftwarePackages?.Length > 0;
        }

        private bool CanMoveDown(object parameter)
        {
            if (SelectedItem is null)
            {
                return false;
            }

            var lastItem = LineupItems.LastOrDefault();
            // The check compares references, so a different item that is equal by value but is the
            // last item would not disable the move.
            return !ReferenceEquals(lastItem, SelectedItem);
        }

        private bool CanMoveUp(object parameter)
        {
            if (SelectedItem is null)
            {
                return false;
            }

            var fistItem = LineupItems.FirstOrDefault();
            return !ReferenceEquals(fistItem, SelectedItem);
        }

        private bool CanRemovePackage(object parameter)
        {
            var parameterText = string.Empty;
            switch (parameter)
            {
                case null:
                {
                    break;
                }
                default:
                {
                    parameterText = parameter.ToString();
                    break;
                }
            }

            // Removal needs a selection and a parameter whose string form is not the literal
            // "{DisconnectedItem}".
            return !string.Equals(parameterText, "{DisconnectedItem}") && SelectedItem is not null;
        }

        private void MoveDown(object parameter)
        {
            // The index is safe only because CanMoveDown has already ruled out no selection and
            // the last item.
            var index = LineupItems.IndexOf(SelectedItem);
            LineupItems.Move(index, index + 1);
            // Reordering can change which item is first to qualify, so the primary flag is
            // reassigned.
            SetPrimaryItem();
        }

        private void MoveUp(object parameter)
        {
            var index = LineupItems.IndexOf(SelectedItem);
            LineupItems.Move(index, index - 1);
            SetPrimaryItem();
        }

        private void RemovePackage(object parameter)
        {
            LineupItems.Remove(SelectedItem);
            // Selection moves to the new first item, or to null when the list is now empty.
            SelectedItem = LineupItems.FirstOrDefault();
            SetPrimaryItem();
            SetDriveXIdentyfier();
            UpdateOtherProperties();
        }

        private void SetDriveXIdentyfier()
        {
            // All is true on an empty list, so the column is shown when the lineup has no items.
            ShowIdentyfierColumn = LineupItems?.All(x => x.Package.Multipackage || x.Package.IsCommonFieldReport) is true;
        }

        private void SetPrimaryItem()
        {
            // Every flag is cleared first so that at most one item ends up primary.
            LineupItems.ForEach(item => item.IsPrimary = false);
            LineupItemViewModel selectedLineupItem;
            // When every item is a common field report, the first item becomes primary; otherwise
            // it is the first item that can be master and has software packages.
            if (_showMasterSlaveMode || LineupItems.All(x => x.Package.IsCommonFieldReport))
            {
                selectedLineupItem = LineupItems.FirstOrDefault();
            }
            else
            {
                selectedLineupItem = LineupItems.FirstOrDefault(CanBePrimary);
            }

            if (selectedLineupItem is not null)
            {
                selectedLineupItem.IsPrimary = true;
            }
        }

        private void UpdateOtherProperties()
        {
            // Master/slave mode is set on every item when more than one item's package is
            // available in that mode; a single such item leaves it false for all.
            var mode = LineupItems != null && LineupItems.Count(x => x?.Package != null && x.Package.IsAvailableInMasterSlaveMode()) > 1;
            LineupItems.ForEach(item => item.MasterSlaveMode = mode);
        }

        private string ValidateBeforeAdd(LineupItemViewModel lineupItemViewModel)
        {
            // Only an item with at least one software package passes in this path; the other
            // ValidateAdd rules are skipped.
            if (lineupItemViewModel?.Package?.SoftwarePackages is null
                || lineupItemViewModel.Package.SoftwarePackages.Length == 0)
            {
                return Translator.Translate("StringCannot_use_single_firmware");
            }

            return null;
        }
    }
}
