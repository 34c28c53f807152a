/*
 * Hosts a monitor view model as a Prism module. Initialize adds a File > Open menu entry bound to
 * Ctrl+M, resolves the view model from the container, places its view in the main region and
 * publishes this module through InstanceContainer. The public control methods (pause, lock, online
 * and offline mode, datalogger display, shutdown) pass through to the view model and do nothing or
 * return false when it is absent. StartUp, OpenFile, SerializeState and the SerializedState
 * property dereference the view model without a check, so Initialize must run before them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.ViewModel;

using Core.Utils;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace Core.Modules.Monitor
{
    [Module(ModuleName = MODULE_NAME)]
    public class MonitorModule : ModuleBase, IMonitorModuleInstance
    {
        private const string MODULE_NAME = nameof(MonitorModule);

        private MonitorViewModel _monitorViewModel;
        /// <summary>
        /// Kept in a field so the menu item and the Ctrl+M input binding share one command
        /// instance.
        /// </summary>
        private DelegateCommand<object> OpenFileMenuCommand;

        public MonitorModule(IUnityContainer container)
            : base(container, MODULE_NAME)
        {
        }

        #region Properties
        /// <summary>
        /// Wraps the view model's own state string again through ClassSerializer, unlike the
        /// SerializeState callback, which returns the raw string.
        /// </summary>
        public override string SerializedState => Core.Lib.Utils.ClassSerializer.Serialize(_monitorViewModel.SerializedState);
        public bool IsMonitorRunning => _monitorViewModel != null && _monitorViewModel.IsMonitorRunning;
        #endregion

        #region Methods

        public override void Initialize()
        {
            // Safe before the view model exists, because the command reaches _monitorViewModel
            // only when it is executed, not when it is built.
            CreateMenuEntry();

            _monitorViewModel = Container.Resolve<MonitorViewModel>();
            _monitorViewModel.Initialize(ModuleName);

            // Create Monitor and add to region
            IRegion mainWindowRegion = RegionManager.Regions["MainRegion"];
            mainWindowRegion.Add(_monitorViewModel.View);

            // Set last, so other modules reaching the monitor through InstanceContainer find an
            // initialized view model with its view already in the region.
            InstanceContainer.MonitorModuleInstance = this;
        }

        public void AddParameters(List<ParameterBaseDTO> parameterDtoList)
        {
            _monitorViewModel?.AddParameters(parameterDtoList);
        }

        public override bool CanClose()
        {
            // With no view model there is nothing to block closing, so this returns true.
            return _monitorViewModel == null || _monitorViewModel.CanClose();
        }

        public void DrivesReconnected()
        {
            _monitorViewModel?.DrivesReconnected();
        }

        public bool InitialiseMonitor()
        {
            return _monitorViewModel != null && _monitorViewModel.InitialiseMonitor();
        }

        public bool LockMonitor(bool lockState)
        {
            return _monitorViewModel != null && _monitorViewModel.LockMonitor(lockState);
        }

        public bool PauseDataReading(bool pause)
        {
            if(_monitorViewModel != null)
            {
                _monitorViewModel.PauseDataReading = pause;
            }

            // Reports the value read back after the assignment, not the argument; without a view
            // model this returns false even for PauseDataReading(true).
            return _monitorViewModel != null && _monitorViewModel.PauseDataReading == true;
        }

        public void SetOfflineMode()
        {
            _monitorViewModel?.SetOfflineMode();
        }

        public void SetOnlineMode()
        {
            _monitorViewModel?.SetOnlineMode();
        }

        public bool ShowDataloggerData(uint sampleInterval_us, ref DataloggerConfiguration conf, ref DataloggerSampleSets samplesets, DateTime startTime)
        {
            // The ref arguments go straight through, so any changes the view model makes to conf
            // or samplesets reach the caller.
            return (this._monitorViewModel != null) ? this._monitorViewModel.ShowDataloggerData(sampleInterval_us, ref conf, ref samplesets, startTime) : false;
        }

        public override void ShutDown()
        {
            // Clears the pause flag before ShutDown, so the view model never shuts down in a
            // paused state.
            if (_monitorViewModel != null)
                _monitorViewModel.PauseDataReading = false;

            _monitorViewModel?.ShutDown();
        }

        public override IView StartUp(string serializedState, ref Func<string> serialize)
        {
            // Hands the host a callback that returns the live state string later, when it needs to
            // save.
            serialize = SerializeState;
            // Restores the saved state before the view is returned for display.
            _monitorViewModel.SerializedState = serializedState;
            return (IView)_monitorViewModel.View;
        }

        public void StopMonitor()
        {
            _monitorViewModel?.StopMonitor();
        }

        private void CreateMenuEntry()
        {
            InputBinding ib = null;
            Logger.Instance.Debug(ModuleName + ": Create menu entry");
            // The command parameter is discarded; every invocation simply opens a file through the
            // view model.
            OpenFileMenuCommand = new DelegateCommand<object>(_ => OpenFile()) { IsActive = true };
            ib = new InputBinding(OpenFileMenuCommand, new KeyGesture(Key.M, ModifierKeys.Control));

            // Registers under the FileOpen category, using a localization key as the caption and
            // the given bitmap as the icon.
            Container.Resolve<IMenuBar>().Add(
                   ModuleName,
                   "$Core.MenuBar.File.Open",
                   OpenFileMenuCommand,
                   ib,
                   MenubarCategory.FileOpen, null, "OpenDocumentBitmap.png");
        }

        private void OpenFile()
        {
            _monitorViewModel.OpenFile();
        }

        private string SerializeState()
        {
            return _monitorViewModel.SerializedState;
        }
        #endregion
    }
}
