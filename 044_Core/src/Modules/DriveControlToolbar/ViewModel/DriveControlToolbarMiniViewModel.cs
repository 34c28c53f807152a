/*
 * Backs a compact drive control toolbar. It exposes start, stop, coast stop and local control
 * commands that forward to an IDriveControlManager, and hands out its view as the toolbar control.
 * The drive service is watched so that whenever the active drive changes, the view model moves its
 * DriveInfoChanged subscription to that drive. Each drive info change re-announces
 * IsStartCommandEnabled and raises CanExecuteChanged on all four commands through the UI thread,
 * so bound buttons re-query the manager's EnableStart, EnableStop and EnableCoastStop flags.
 */
namespace Core.Modules.DriveControlToolbar.ViewModel {
    #region Usings

using System;
using System.Windows;

using Microsoft.Practices.Prism.Commands;

using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Modules.DriveControlToolbar.View;
using Core.Utils;

#endregion

public class DriveControlToolbarMiniViewModel : ViewModelBase<DriveControlToolbarMiniView>,
                                            IDriveControlToolbarManager {
        #region Fields

        /// <summary>
        /// Drive whose DriveInfoChanged event is currently handled; it is replaced on every active
        /// drive change and stays null when the service returns no active drive.
        /// </summary>
        private IActiveDrive _activeDrive;

        private IDriveService _driveService;

        private IDriveControlManager _driveController;

        #endregion

        /// <summary>
        /// Commands are built before subscribing because a DriveInfoChanged after subscription runs
        /// UpdateWidget, which dereferences them. The handler is then called once directly so a
        /// drive that is already active is hooked up without waiting for the first change event.
        /// </summary>
        public DriveControlToolbarMiniViewModel(DriveControlToolbarMiniView view, IDriveService driveService, IDriveControlManager driveControlManager) : base(view) {
            _driveService = driveService;
            DriveControlManager = driveControlManager;
            InitializeCommands();
            _driveService.ActiveDriveChanged += DriveService_ActiveDriveChanged;
            DriveService_ActiveDriveChanged(this, EventArgs.Empty);
        }

        #region Commands

        public DelegateCommand<object> StartCommand { get; private set; }

        public DelegateCommand<object> StopCommand { get; private set; }
        
        public DelegateCommand<object> SetLocalCommand { get; private set; }

        public DelegateCommand<object> CoastStopCommand { get; private set; }
        #endregion

        #region Properties

        public IDriveControlManager DriveControlManager {
            get {
                return _driveController;
            }

            // Swapping the manager changes what the command predicates return, so a property
            // change is announced.
            set {
                _driveController = value;
                FirePropertyChanged("IsStartCommandEnabled");
            }
        }

        /// <summary>
        /// Returns the base class's View so a host can place this toolbar.
        /// </summary>
        public FrameworkElement GetControl {
            get {
                return View;
            }
        }

        #endregion

        #region Event Handling

        private void ActiveDrive_DriveInfoChanged(object sender, DriveItemChangedEventArgs e) {
           UpdateWidget();
        }
        
        private void DriveService_DriveInfoChanged(object sender, EventArgs e) {
           UpdateWidget();
        }
        
        /// <summary>
        /// Updates the widget.
        /// </summary>
        private void UpdateWidget() {
            // Each of the four commands is re-raised in its own UI-thread call so its bound
            // control re-evaluates its predicate.
            RefreshLanguageDependentProperties();
            // Widget update aus dem UI-Thread ausfuehren
            ThreadUtil.ExecuteInUiThread(() => StartCommand.RaiseCanExecuteChanged());
            ThreadUtil.ExecuteInUiThread(() => StopCommand.RaiseCanExecuteChanged());
            ThreadUtil.ExecuteInUiThread(() => SetLocalCommand.RaiseCanExecuteChanged());
            ThreadUtil.ExecuteInUiThread(() => CoastStopCommand.RaiseCanExecuteChanged());
        }

        private void RefreshLanguageDependentProperties() {
            FirePropertyChanged("IsStartCommandEnabled");
        }

        void DriveControlToolbarMiniViewModel_LanguageChanged(object sender, LanguageChangedEventArgs e) {
            RefreshLanguageDependentProperties();
        }

         private void DriveService_ActiveDriveChanged(object sender, EventArgs e) {
            // Entferne evtl. noch angemeldete Events
            if(_activeDrive != null) {
                // Detaching first stops the previous drive from still refreshing this toolbar; any
                // exception during removal is swallowed so the switch to the new drive still
                // happens.
                try {
                    _activeDrive.DriveInfoChanged -= ActiveDrive_DriveInfoChanged;
                } catch {}
            }

            // Referenz holen
            _activeDrive = _driveService.GetActiveDrive();
            // Events fuer neues Drive anmelden
            if(_activeDrive != null) {
                _activeDrive.DriveInfoChanged += ActiveDrive_DriveInfoChanged;
            }                
        }

        #endregion

        #region Methods

        /// <summary>
        /// Start, stop and coast stop report not executable while no manager is set; their execute
        /// actions call the manager without a null check and rely on that predicate.
        /// </summary>
        private void InitializeCommands() {
            StartCommand =
                new DelegateCommand<object>(
                    (c) => {
                        _driveController.StartActiveDrive();
                    }
                    ,
                    (c) => {
                        return _driveController != null ? _driveController.EnableStart : false ;
                    }
                );

            StopCommand =
                new DelegateCommand<object>(
                    (c) => {
                        _driveController.StopActiveDrive();
                    }
                    ,
                    (c) => _driveController != null ? _driveController.EnableStop : false
                );

            // Always executable; it toggles local control, removing the active drive from local
            // control when IsLocal is true and setting it otherwise, and does nothing when either
            // the drive or the manager is null.
            SetLocalCommand =
                new DelegateCommand<object>(
                   
                    (c) => {
                        if (_activeDrive == null)
                            return;
                        if (_driveController == null)
                            return;
                        if (_activeDrive.IsLocal)
                            _driveController.RemoveActiveDriveFromLocalControl();
                        else
                            _driveController.SetActiveDriveToLocalControl();
                    },
                    (c) => true);


            CoastStopCommand =
                new DelegateCommand<object>(
                    (c) => {
                        _driveController.CoastStopActiveDrive();
                    }
                    ,
                    (c) => { return _driveController != null ? _driveController.EnableCoastStop : false; }
                );
        }

        #endregion
    }
}
