/*
 * Runs the FSO data-reading step and reports its outcome to the loader. Initialize stores the
 * shared identifier, replaces any earlier progress view model with a new one from the provider,
 * and starts its work. This view model then watches the child's ProgressState. When the work
 * completes, it publishes FsoReadingInfoFinishedEvent tagged with the identifier, carrying the
 * read FsoModuleAndPackageData, or Empty on failure or an unexpected result type; a warning dialog
 * is shown first on failure. The header title is translated at construction and again whenever the
 * provider raises LanguageChanging.
 */
namespace FirmwareManager.FSO
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using Common;
    using Core.Common;
    using Core.Lib.Events;
    using Core.Lib.Interface;
    using Core.Lib.UserControls.MessageWindowServices;
    using Core.Lib.ViewModel;
    using Microsoft.Practices.Prism.PubSubEvents;

    public class FsoReadingInformationViewModel : BaseViewModel, IFsoReadingInformationViewModel
    {
        private const string fsoFirmwareUpdateTitleXPath = "FirmwareManager/FSO/FsoFirmwareUpdateHeader";
        private const string readingFromFsoFailedXPath = "FirmwareManager/FSO/ReadingInformation/ReadingFromFsoFailed";
        private readonly IEventAggregator eventAggregator;
        private readonly IFsoDataReadingProgressViewModelProvider fsoDataReadingProgressViewModelProvider;
        private readonly IMessageWindowService messageWindowService;
        private string fsoFirmwareUpdateTitle;
        private ILocalizationProvider localizationProvider;
        /// <summary>
        /// Set by Initialize. It tags the finish event so only the matching loader reacts.
        /// </summary>
        private Guid sharedViewModelIdentifer;

        public FsoReadingInformationViewModel(
            IEventAggregator eventAggregator,
            ILocalizationProvider localizationProvider,
            IFsoDataReadingProgressViewModelProvider fsoDataReadingProgressViewModelProvider,
            IBulletPointListViewModel bulletPointListViewModel,
            IMessageWindowService messageWindowService)
        {
            this.messageWindowService = messageWindowService;
            this.eventAggregator = eventAggregator;
            this.localizationProvider = localizationProvider;
            this.fsoDataReadingProgressViewModelProvider = fsoDataReadingProgressViewModelProvider;
            this.ReadingDataTipsViewModel = bulletPointListViewModel;

            // Subscribes to language changes and sets the initial title. Dispose removes the
            // subscription.
            this.InitializeLocalizationProvider();
            this.InitializeReadingDataTipsViewModel();
        }

        public IDeterminateProgressViewModel DataReadingProgressViewModel { get; private set; }

        public string FsoFirmwareUpdateTitle
        {
            get => this.fsoFirmwareUpdateTitle;

            set
            {
                if (value == this.fsoFirmwareUpdateTitle)
                {
                    return;
                }

                this.fsoFirmwareUpdateTitle = value;
                this.NotifyPropertyChanged(nameof(this.FsoFirmwareUpdateTitle));
            }
        }

        /// <summary>
        /// False before Initialize, after disposal, and once progress leaves InProgress. The
        /// loader's CanClose depends on this value.
        /// </summary>
        public bool IsProcessRunning => this.DataReadingProgressViewModel != null
                                        && this.DataReadingProgressViewModel.ProgressState == ProgressState.InProgress;

        public IBulletPointListViewModel ReadingDataTipsViewModel { get; private set; }

        public void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer, IFsoPackageReader fsoFirmwareReader, IFsoWorkHandlerContext fsoWorkHandlerContext)
        {
            this.sharedViewModelIdentifer = sharedViewModelIdentifer;

            // The identifier is kept even without a container, but no reading starts, so this call
            // never leads to a finish event.
            if (driveContainer == null)
            {
                return;
            }

            // A repeated Initialize disposes the earlier reading and detaches its handler, so only
            // the newest reading can publish a result.
            this.DisposeDataReadingProgressViewModel();

            this.DataReadingProgressViewModel = this.fsoDataReadingProgressViewModelProvider.Create(driveContainer?.Drive, fsoFirmwareReader, fsoWorkHandlerContext);

            if (this.DataReadingProgressViewModel != null)
            {
                // The handler is attached before StartWork so that a state change raised while
                // starting is still seen.
                this.DataReadingProgressViewModel.PropertyChanged += this.OnDataReadingProgressPropertyChanged;
                this.DataReadingProgressViewModel.StartWork();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposed through the helper so that the progress handler is detached first.
            this.DisposeDataReadingProgressViewModel();

            if (this.ReadingDataTipsViewModel != null)
            {
                this.ReadingDataTipsViewModel.Dispose();
                this.ReadingDataTipsViewModel = null;
            }

            if (this.localizationProvider != null)
            {
                this.localizationProvider.LanguageChanging -= this.OnLanguageChanged;
                this.localizationProvider = null;
            }

            base.Dispose(disposing);
        }

        private void DisposeDataReadingProgressViewModel()
        {
            if (this.DataReadingProgressViewModel == null)
            {
                return;
            }

            this.DataReadingProgressViewModel.PropertyChanged -= this.OnDataReadingProgressPropertyChanged;
            this.DataReadingProgressViewModel.Dispose();
            // Nulling the child makes IsProcessRunning read false afterwards.
            this.DataReadingProgressViewModel = null;
        }

        private void InitializeLocalizationProvider()
        {
            this.localizationProvider.LanguageChanging += this.OnLanguageChanged;
            this.SetLocalizedTexts();
        }

        private void InitializeReadingDataTipsViewModel()
        {
            // Skipped when no tips view model was injected. The three entries are localization
            // paths for the tips.
            this.ReadingDataTipsViewModel?.Initialize(string.Empty, new List<string>
                                                                        {
                                                                            "/FirmwareManager/Common/Views/ConnectUsb",
                                                                            "/FirmwareManager/Common/Views/ConnectPower",
                                                                            "/FirmwareManager/FSO/UpdateNotes/FsoMustBeConnected",
                                                                        });
        }

        private void OnDataReadingProgressPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ProgressState changes matter, and only once the work counts as completed.
            if (e.PropertyName != nameof(this.DataReadingProgressViewModel.ProgressState))
            {
                return;
            }

            if (!this.DataReadingProgressViewModel.IsWorkCompleted)
            {
                return;
            }

            // A null result, or a result of any other type, is treated as Empty.
            var result = this.DataReadingProgressViewModel.HandlerResultValue as FsoModuleAndPackageData ?? FsoModuleAndPackageData.Empty;

            // Any end state other than Succeeded discards the result and warns the user. Empty is
            // the value that makes the loader close.
            if (this.DataReadingProgressViewModel.ProgressState != ProgressState.Succeeded)
            {
                result = FsoModuleAndPackageData.Empty;

                this.messageWindowService.ShowDialog(
                    DialogType.Warning,
                    new DialogConfiguration(this.localizationProvider.GetTranslation(readingFromFsoFailedXPath), this.localizationProvider.GetTranslation(fsoFirmwareUpdateTitleXPath), Guid.Empty),
                    (IList<TaskResult>)null,
                    null);
            }

            // Published for both outcomes, so the loader always learns that reading has ended.
            this.eventAggregator.GetEvent<FsoReadingInfoFinishedEvent>().Publish(new IdentifiableEventArgs<FsoModuleAndPackageData>(this.sharedViewModelIdentifer, result));
        }

        private void OnLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            this.SetLocalizedTexts();
        }

        private void SetLocalizedTexts()
        {
            this.FsoFirmwareUpdateTitle = this.localizationProvider.GetTranslation(fsoFirmwareUpdateTitleXPath);
        }
    }
}
