/*
 * Builds the data for a region-selection step. It lists every RegionDib value with a translated
 * name, preselects the entry that matches the settings provider's current server location, and
 * prepares translated caption, report and data-storage texts whose wording depends on a
 * file-removal flag. The constructor calls Initialize with false, and later calls to Initialize
 * can switch the wording. Message properties raise PropertyChanged only when their value really
 * changes. Initialize writes the item list, the selection and the selected-location message
 * straight into fields, so those three raise no event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.Interface;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Core.Utils;
using Core.Modules.DrivesInstalledBase.Interfaces;
using System.Runtime.CompilerServices;

namespace Core.Modules.DrivesInstalledBase.PreSendingWizard
{
    public class RegionSelectorViewModel : IRegionSelectorViewModel, INotifyPropertyChanged
    {
        private string _caption;
        private string _dataStorageMessage;
        private IDibSettingsProvider _dibSettingsProvider;
#pragma warning disable CA2227
        private ObservableCollection<LocalizationDibRegion> _items;
#pragma warning restore CA2227
        private ILocalizationProvider _localizationProvider;
        /// <summary>
        /// Chooses between the warning keys and the normal keys in CaptionMessage and
        /// GetReportMessage; only Initialize sets it.
        /// </summary>
        private bool _fileRemovalWarningShown;
        private string _reportMessage;
        private LocalizationDibRegion _selectedItem;
        private string _selectedServerLocationMessage;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RegionSelectorViewModel(IDibSettingsProvider dibSettingsProvider, ILocalizationProvider localizationProvider)
        {
            this._localizationProvider = localizationProvider;
            this._dibSettingsProvider = dibSettingsProvider;
            // Both providers must be assigned before this call, because Initialize reads
            // translations and the server location at once.
            this.Initialize(fileRemovalWarningShown: false);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ObservableCollection<LocalizationDibRegion> GetDibRegions()
        {
            ObservableCollection<LocalizationDibRegion> observableRegions = new ObservableCollection<LocalizationDibRegion>();

            // Enum.GetValues returns every declared member, in the order of their underlying
            // values. If the enum has no members, the method below returns an empty collection.
            IEnumerable<RegionDib> regions = Enum.GetValues(typeof(RegionDib)).Cast<RegionDib>();


            if (regions == null || regions.Count() == 0)
            {
                return observableRegions;
            }

            foreach (RegionDib region in regions)
            {
                LocalizationDibRegion localizationDibRegion = new LocalizationDibRegion()
                {
                    Name = _localizationProvider.GetTranslation($"DIB_OPTIONS_REGION_{region.ToString()}"),
                    Value = region
                };
                observableRegions.Add(localizationDibRegion);
            }

            return observableRegions;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string CaptionMessage()
        {
            if (_fileRemovalWarningShown)
            {
                return GetFormattedTranslation("DIB_OPTIONS_FILE_REMOVAL_WARNING");
            }

            return GetFormattedTranslation("SELECT_REGION_COLLECTION_MESSAGE");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetDataStorageMessage()
        {
            // The location value is put into the key by string.Format, so an enum value adds its
            // member name as the suffix.
            string result = _localizationProvider.GetTranslation(string.Format("SERVER_LOCATION_MESSAGE_{0}", _dibSettingsProvider.DibServerLocation));
            if (string.IsNullOrEmpty(result))
            {
                return string.Empty;
            }
            // Formatting with one empty argument fills any {0} placeholder with nothing. Literal
            // braces in the translation must be doubled, and a placeholder of {1} or higher throws
            // FormatException.
            return string.Format(result, "");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetReportMessage()
        {
            if (_fileRemovalWarningShown)
            {
                return GetFormattedTranslation("DIB_OPTIONS_FILE_REMOVAL_LOGIN_UPLOAD_MESSAGE");
            }

            return GetFormattedTranslation("DIB_OPTIONS_LOGIN_UPLOAD_MESSAGE");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetFormattedTranslation(string key)
        {
            // An empty key or a missing translation gives an empty string rather than null, so
            // bound text shows blank instead of failing.
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }

            string result = _localizationProvider.GetTranslation(key);
            if (string.IsNullOrEmpty(result))
            {
                return string.Empty;
            }
            return string.Format(result, "");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetMessages()
        {
            // The values go through the property setters, so each message that changes notifies
            // listeners.
            Caption = CaptionMessage();
            ReportMessage = GetReportMessage();
            DataStorageMessage = GetDataStorageMessage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local first keeps the null check and the call on the same
            // delegate, even if a subscriber detaches in between.
            var handler = PropertyChanged;
            if (handler == null)
            {
                return;
            }

            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Caption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _caption;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // String != compares contents, so setting the same text again raises no event.
                if (_caption != value)
                {
                    _caption = value;
                    NotifyPropertyChanged(nameof(Caption));
                }
            }
        }

        public string DataStorageMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _dataStorageMessage;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_dataStorageMessage != value)
                {
                    _dataStorageMessage = value;
                    NotifyPropertyChanged(nameof(DataStorageMessage));
                }
            }
        }

        public ObservableCollection<LocalizationDibRegion> Items
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _items;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_items != value)
                {
                    _items = value;
                    NotifyPropertyChanged(nameof(Items));
                }
            }
        }

        public string ReportMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _reportMessage;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_reportMessage != value)
                {
                    _reportMessage = value;
                    NotifyPropertyChanged(nameof(ReportMessage));
                }
            }
        }

        public LocalizationDibRegion SelectedItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _selectedItem;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Casting to object forces a reference comparison. A different instance replaces
                // the selection and notifies even if it looks equal.
                if ((object)_selectedItem != (object)value)
                {
                    _selectedItem = value;
                    NotifyPropertyChanged(nameof(SelectedItem));
                }
            }
        }

        public string SelectedServerLocationMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _selectedServerLocationMessage;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_selectedServerLocationMessage != value)
                {
                    _selectedServerLocationMessage = value;
                    NotifyPropertyChanged(nameof(SelectedServerLocationMessage));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(bool fileRemovalWarningShown)
        {
            // The flag is stored before SetMessages because the caption and report methods read
            // it.
            this._fileRemovalWarningShown = fileRemovalWarningShown;
            this.SetMessages();
            // These assignments skip the setters. On a repeat call, a bound view is not told about
            // the new list, selection or location message.
            this._selectedServerLocationMessage = GetFormattedTranslation("SERVER_LOCATION_FINLAND_MESSAGE");
            this._items = GetDibRegions();
            // FirstOrDefault gives null when no region equals the current server location, which
            // leaves nothing selected.
            this._selectedItem = this._items.FirstOrDefault(a => a.Value == this._dibSettingsProvider.DibServerLocation);
        }
    }
}
