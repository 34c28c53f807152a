/*
 * Acts as a facade that forwards monitor operations to a MonitorViewModel taken from the Unity
 * container. Initialize has to run first. It registers a Ctrl+M "View Monitor" menu command, then
 * resolves and initializes the view model with the module name, then adds its view to the
 * "MonitorWindowDockingManager" region. Most forwarding members check for a missing view model and
 * then do nothing or return false, but SerializedState, StartUp and OpenFile use it directly.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;

namespace Core.Modules.Monitor
{
    [Module(ModuleName = "MonitorModule")]
    public partial class MonitorModule : ModuleBase, IMonitorModuleInstance
    {
        /// <summary>
        /// Passes the view model's state string through ClassSerializer.Serialize, unlike the
        /// delegate set in StartUp, which returns the raw string.
        /// </summary>
        public override string SerializedState
        {
            get { return ClassSerializer.Serialize(monitorViewModel.SerializedState); }
        }

        public override void Initialize()
        {
            InitializeKeyBindings();
            // The resolved view model is stored in a field, and every later call on this module
            // reads that same field.
            monitorViewModel = unityContainer.Resolve<MonitorViewModel>();
            monitorViewModel.Initialize(ModuleName);
            _regionManager.Regions["MonitorWindowDockingManager"].Add(monitorViewModel.View);
        }

        public bool IsMonitorRunning => monitorViewModel != null && monitorViewModel.IsMonitorRunning;

        public void AddParameters(List<ParameterBaseDTO> parameterDtoList)
        {
            if (monitorViewModel != null)    monitorViewModel.AddParameters(parameterDtoList);
        }

        public override bool CanClose()
        {
            if (monitorViewModel != null)    return monitorViewModel.CanClose();
            return true;
        }

        public void DrivesReconnected()
        {
            if (monitorViewModel != null)    monitorViewModel.DrivesReconnected();
        }

        /// <summary>
        /// Returns false both when no view model exists and when the view model reports failure.
        /// </summary>
        public bool InitialiseMonitor()
        {
            return monitorViewModel != null && monitorViewModel.InitialiseMonitor();
        }

        public bool LockMonitor(bool lockState)
        {
            return monitorViewModel != null && monitorViewModel.LockMonitor(lockState);
        }

        /// <summary>
        /// Writes the pause flag, then reads it back, so the result is whatever the view model now
        /// holds. A null reading counts as not paused.
        /// </summary>
        public bool PauseDataReading(bool pause)
        {
            if (monitorViewModel != null)
            {
                monitorViewModel.PauseDataReading = pause;
                bool? readingStatus = monitorViewModel.PauseDataReading;
                return readingStatus.HasValue && readingStatus.Value;
            }
            return false;
        }

        public void SetOfflineMode()
        {
            if (monitorViewModel != null)    monitorViewModel.SetOfflineMode();
        }

        public void SetOnlineMode()
        {
            if (monitorViewModel != null)    monitorViewModel.SetOnlineMode();
        }

        public bool ShowDataloggerData(uint sampleInterval_us, ref DataloggerConfiguration conf, ref DataloggerSampleSets samplesets, DateTime startTime)
        {
            return monitorViewModel != null && monitorViewModel.ShowDataloggerData(sampleInterval_us, ref conf, ref samplesets, startTime);
        }

        public override void ShutDown()
        {
            if (monitorViewModel != null)
            {
                // Clears any pause before the view model's own shutdown runs.
                monitorViewModel.PauseDataReading = false;
                monitorViewModel.ShutDown();
            }
        }

        /// <summary>
        /// The delegate returned through serialize reads the view model's state each time it is
        /// called. The incoming state is then applied before the view is returned.
        /// </summary>
        public override IView StartUp(string serializedState, ref Func<string> serialize)
        {
            serialize = () => monitorViewModel.SerializedState;
            monitorViewModel.SerializedState = serializedState;
            return monitorViewModel.View;
        }

        public void StopMonitor()
        {
            if (monitorViewModel != null)    monitorViewModel.StopMonitor();
        }

        private void InitializeKeyBindings()
        {
            Logger.Instance.Debug(ModuleName + "OpenFileCommand registered");
            // The command ignores its argument. The menu entry and the Ctrl+M binding share this
            // one command instance.
            openFileCommand = new DelegateCommand<object>(a => OpenFile()) {IsActive = true};
            InputBinding monitorBinding = new InputBinding(openFileCommand, new KeyGesture(Key.M, ModifierKeys.Control));
            menusViewModel.Add("View", "View Monitor", openFileCommand, monitorBinding,
                MenubarCategory.View, null, "ViewMonitor.png");
        }

        private void OpenFile()
        {
            // Relies on the view model field set during Initialize.
            monitorViewModel.OpenFile();
        }
    }
}
