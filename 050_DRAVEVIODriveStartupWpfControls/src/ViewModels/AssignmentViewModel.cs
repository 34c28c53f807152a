using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using DRAVEVIO.Configuration;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.ResourcesLib;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using JetBrains.Annotations;
using DRAVEVIO.WizardEngine.Api.Packaging;

namespace DRAVEVIO.DriveStartup.WpfControls.ViewModels
{
    /// <summary>
    /// View model responsible for Wpf window view: EssentialSettingsAssignmentControl.xaml
    /// It's used to check wheter:
    /// a) drive and component (channel or bt) are selected
    /// b) drive's dongle id for selected drive is assigned to selected component (in online stage)
    /// c) selected item has right software on it (on drive level or assigned to it channel)
    /// </summary>
    public class AssignmentViewModel :
        INotifyPropertyChanged,
        IDataErrorInfo
    {
        private readonly IPackageManagementService _packageManagementService;

        // Bindable fields
        private IEnumerable<IChannelInfo> _channels;
        private IConfiguration _configuration;
        private string _identyfier;
        private object _selectedItem;
        private string _software;
        private ISoftwareInfo _softwareInfo;
        private string _error;
        private GoOnlineShowResultDialogFlag _goOnlineShowResultDialogFlag;

        public AssignmentViewModel(IPackageManagementService packageManagementService, GoOnlineShowResultDialogFlag goOnlineShowResultDialogFlag)
        {
            _packageManagementService = packageManagementService;
            _goOnlineShowResultDialogFlag = goOnlineShowResultDialogFlag;
        }

        private string InitialDongleValue { get; set; }

        /// <summary>
        /// Dongle id is associated with selected drive.
        /// There might be situation where at the beginning there is no id associated with selected drive
        /// but later after finishing changes and going offline id is associated.
        /// It's for now mostly for future use and some debugging reason - because it's not shown in UI.
        /// </summary>
        public string InitialDongle
        {
            // InitialDongle can be set once only: a second assignment throws once a non-null value
            // is stored, but assigning null leaves it open for a later set.
            get => InitialDongleValue;
            set
            {
                if (InitialDongleValue != null)
                {
                    throw new InvalidOperationException();
                }

                InitialDongleValue = value;
            }
        }

        /// <summary>
        /// Update flag setter.
        /// </summary>
        public GoOnlineShowResultDialogFlag GoOnlineShowResultDialogFlag { get => _goOnlineShowResultDialogFlag; set => _goOnlineShowResultDialogFlag = value; }

        /// <summary>
        /// IDataErrorInfo indexer: only SelectedItem is validated, so the binding shows the
        /// software mismatch message for that property alone.
        /// </summary>
        public string this[string columnName] => (columnName == nameof(SelectedItem)) ? ValidateSelectedItem : null;

        /// <summary>
        /// Informs whether selected item has software assigned to it.
        /// </summary>
        public bool HasRightSoftware => ValidateSelectedItem == null;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CC0059:Delegate subtraction has unpredictable result", Justification = "<Pending>")]
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public IEnumerable<IChannelInfo> Channels
        {
            get => _channels;
            set
            {
                // Reference comparison; setting the same collection instance raises no
                // PropertyChanged, so in-place changes to it are not announced.
                if (_channels != value)
                {
                    _channels = value;
                    OnPropertyChanged(nameof(Channels));
                }
            }
        }

        /// <summary>
        /// Informs whether no channel is selected although a channel is associated with selected drive.
        /// </summary>
        public bool Deselected => SelectedItem == null && InitialDongle != null;

        public string Identyfier
        {
            get => _identyfier;
            set
            {
                if (value != _identyfier)
                {
                    _identyfier = value;

                    OnPropertyChanged(nameof(Identyfier));
                }
            }
        }

        public IConfiguration Configuration
        {
            get => _configuration;
            set
            {
                if (_configuration != value)
                {
                    _configuration = value;
                    OnPropertyChanged(nameof(Configuration));
                }
            }
        }

        /// <summary>
        /// Informs whether different channel is selected than means the channel that is associated with selected drive.
        /// </summary>
        public bool Reselected => SelectedItem != null && InitialDongle != null && (((IChannelInfo)SelectedItem).DongleId != InitialDongle);

        public string Software
        {
            get => _software;
            internal set => _software = value;
        }

        public ISoftwareInfo SoftwareInfo
        {
            get => _softwareInfo;
            internal set => _softwareInfo = value;
        }

        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                // A value that is not an IChannelInfo becomes null here, so SelectedItem is either
                // a channel or null.
                var newItem = value as IChannelInfo;

                // The comparison uses the raw value, not the cast one: assigning a non-channel
                // object while a channel is selected clears the selection.
                if (_selectedItem == value)
                {
                    return;
                }

                // No notification is raised for HasRightSoftware, Deselected or Reselected, so
                // bindings to them refresh only when something else re-reads them.
                _selectedItem = newItem;
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        public string Error
        {
            get => _error;
            private set => _error = value;
        }

        /// <summary>
        /// This method gets called when a bindable field is changed. It invokes PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The property of a bindable field which changed</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName) => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Validates SelectedItem against the software version from the configuration.
        /// </summary>
        /// <returns>null if valid or an error message otherwise (software version differs)</returns>
        private string ValidateSelectedItem
        {
            // A missing selection counts as valid, so HasRightSoftware is true when nothing is
            // selected.
            get
            {
                if (SelectedItem == null)
                {
                    return null;
                }

                // Without a Configuration no version check is made and any channel passes; with
                // one, the channel version must equal the configured string exactly (ordinal,
                // case-sensitive).
                if (Configuration != null && ((IChannelInfo)SelectedItem).SoftwareVersion != Configuration["SW630-ParametersImport.SWver.ParamEdit6.40DRAVEVIO"].Value)
                {
                    return  (string)(SharedStrings.ASSOCIATING_CHANNEL_SOFTWARE_NOT_FOUND_MSG);
                }
                return null;
            }
        }
    }
}
