/*
 * Runs a data-reading job for a drive, shows its progress and a fixed list of tips, and publishes
 * the job's result when it completes. The constructor subscribes to language changes, sets the
 * localized title and loads the tip keys into the bullet-point list. Initialize(Guid, …) stores
 * the identifier and drops any earlier progress view model. It then asks the provider for a new
 * one, listens to its PropertyChanged and starts its work. Once IsWorkCompleted turns true, a
 * FsoReadingInfoFinishedEvent tagged with the stored identifier carries the result to subscribers.
 * Dispose unhooks every handler and disposes the child view models this class owns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.Common;
using FirmwareManager.Common;
using Microsoft.Practices.Prism.PubSubEvents;

namespace FirmwareManager.FSO
{
    public class FsoReadingInformationViewModel : BaseViewModel, IFsoReadingInformationViewModel
    {
        #region Member Variables

        private readonly IEventAggregator _eventAggregator;
        private readonly IFsoDataReadingProgressViewModelProvider _fsoDataReadingProgressViewModelProvider;
        private string _fsoFirmwareUpdateTitle;
        private ILocalizationProvider _localizationProvider;
        /// <summary>
        /// Tags the published finished event so subscribers can match it to the view that started
        /// the job.
        /// </summary>
        private Guid _sharedViewModelIdentifer;

        #endregion

        #region Constructor

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FsoReadingInformationViewModel(IEventAggregator eventAggregator, ILocalizationProvider localizationProvider,
                                              IFsoDataReadingProgressViewModelProvider fsoDataReadingProgressViewModelProvider,
                                              IBulletPointListViewModel bulletPointListViewModel)
        {
            _eventAggregator = eventAggregator;
            _localizationProvider = localizationProvider;
            _fsoDataReadingProgressViewModelProvider = fsoDataReadingProgressViewModelProvider;
            // Must be assigned before InitializeReadingDataTips, which reads this property.
            ReadingDataTipsViewModel = bulletPointListViewModel;

            // Hooks the language event and sets the title, so the title is ready before any job is
            // started.
            Initialize();
            InitializeReadingDataTips();
        }

        #endregion

        #region IFsoReadingInformationViewModel Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer, IFsoPackageReader fsoFirmwareReader,
                               IFsoWorkHandlerContext fsoWorkHandlerContext)
        {
            // The identifier is stored even when driveContainer is null; in that case no new job
            // starts and any earlier progress view model is left as it was.
            _sharedViewModelIdentifer = sharedViewModelIdentifer;

            if (driveContainer == null)
            {
                return;
            }

            // Replacing the job unhooks and disposes the previous one first. For example, after
            // two calls only the second job's completion can publish an event.
            DisposeDataReadingProgressViewModel();

            DataReadingProgressViewModel =
                _fsoDataReadingProgressViewModelProvider.Create(driveContainer.Drive, fsoFirmwareReader, fsoWorkHandlerContext);

            // The provider may return null; no handler is attached then, and IsProcessRunning
            // reports false.
            if (DataReadingProgressViewModel == null)
            {
                return;
            }

            // The handler is attached before StartWork, so a completion raised during StartWork is
            // still seen.
            DataReadingProgressViewModel.PropertyChanged += OnProgressViewModelPropertyChanged;
            DataReadingProgressViewModel.StartWork();
        }

        public IDeterminateProgressViewModel DataReadingProgressViewModel { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public string FsoFirmwareUpdateTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _fsoFirmwareUpdateTitle;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Skips the notification when a language change produces the same text as before.
                if (value == _fsoFirmwareUpdateTitle)
                {
                    return;
                }
                _fsoFirmwareUpdateTitle = value;
                NotifyPropertyChanged(nameof(FsoFirmwareUpdateTitle));
            }
        }

        public bool IsProcessRunning
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // False before any job is created, after a null result from the provider, and
                // after disposal.
                if (DataReadingProgressViewModel == null)
                {
                    return false;
                }

                return DataReadingProgressViewModel.ProgressState == ProgressState.Run;
            }
        }

        public IBulletPointListViewModel ReadingDataTipsViewModel { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        #endregion

        #region BaseViewModel Overrides

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Disposes the owned children and then detaches from the localization provider.
            // Nulling each field makes a second Dispose skip these steps.
            DisposeDataReadingProgressViewModel();

            if (ReadingDataTipsViewModel != null)
            {
                ReadingDataTipsViewModel.Dispose();
                ReadingDataTipsViewModel = null;
            }

            if (_localizationProvider != null)
            {
                _localizationProvider.LanguageChanging -= OnLanguageChanging;
                _localizationProvider = null;
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisposeDataReadingProgressViewModel()
        {
            if (DataReadingProgressViewModel == null)
            {
                return;
            }

            DataReadingProgressViewModel.PropertyChanged -= OnProgressViewModelPropertyChanged;
            DataReadingProgressViewModel.Dispose();
            DataReadingProgressViewModel = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Initialize()
        {
            _localizationProvider.LanguageChanging += OnLanguageChanging;
             
            SetLocalizationText();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeReadingDataTips()
        {
            // The tip entries are resource keys, not display text; the list's title is an empty
            // string.
            ReadingDataTipsViewModel?.Initialize(string.Empty,
                                                 new List<string>
                                                 {
                                                     @"FsoDataReadingTipsFirmwareLocation",
                                                     @"FsoDataReadingTipsPackageDownloadLocation",
                                                     @"FsoDataReadingTipsFcaConnection"
                                                 });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnProgressViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IDeterminateProgressViewModel.IsWorkCompleted):
                    // Notifications that report IsWorkCompleted as false are ignored. Each
                    // notification that arrives while it is true publishes once.
                    if (!DataReadingProgressViewModel.IsWorkCompleted)
                    {
                        break;
                    }

                    // A result that is null or of another type becomes
                    // FsoModuleAndPackageData.Empty, so subscribers never receive null data.
                    FsoModuleAndPackageData fsoModulesAndPackagesData = DataReadingProgressViewModel.HandlerResultValue as FsoModuleAndPackageData ?? FsoModuleAndPackageData.Empty;
                    _eventAggregator.GetEvent<FsoReadingInfoFinishedEvent>().Publish(new IdentifiableEventArgs<FsoModuleAndPackageData>(_sharedViewModelIdentifer, fsoModulesAndPackagesData));
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            // Re-reads the title for the new language; the tip list is not refreshed here.
            SetLocalizationText();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetLocalizationText()
        {
            // Setting the property, rather than the field, raises change notification for bound
            // views.
            FsoFirmwareUpdateTitle = _localizationProvider.GetTranslation(@"FsoFirmwareUpdateTitleText");
        }

        #endregion
    }
}
