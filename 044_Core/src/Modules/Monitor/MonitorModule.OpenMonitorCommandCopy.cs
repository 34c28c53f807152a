/*
 * Registers a "Monitor" entry under the analysis menu, bound to Ctrl+M, that opens a file in the
 * monitor view model. Initialize also resolves that view model from the container and adds its
 * view to "MainRegion". Every other member forwards to the view model, which is held in the shared
 * _monitorViewModel field. Initialize has to run before StartUp and SerializedState, because
 * neither of them checks that field for null. The remaining forwarding members fall back to false
 * or do nothing when the field is null.
 */
using System;
using System.Windows.Input;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Utils;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace Core.Modules.Monitor
{
	[Microsoft.Practices.Prism.Modularity.Module(ModuleName = "MonitorModule")]
	public partial class MonitorModule : ModuleBase, IMonitorModuleInstance
	{
		public override string SerializedState
		{
			get
			{
				return ClassSerializer.Serialize(_monitorViewModel.SerializedState);
			}
		}

		public override void Initialize()
		{
			Logger.Instance.Debug(ModuleName + Properties.Resources.Log_CliInitialized);
			// The lambda discards the command parameter, so the menu entry and the shortcut
			// trigger the same action.
			CmdOpenMonitor = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(c => ExecuteCmdOpenMonitor());
			CmdOpenMonitor.IsActive = true;
			InputBinding inputBinding = new InputBinding(this.CmdOpenMonitor, new KeyGesture(System.Windows.Input.Key.M, ModifierKeys.Control));
			MenuRepository.Add(
				Properties.Resources.ParentMenuEntry_Analysis,
				Properties.Resources.MenuEntryName_Monitor,
				CmdOpenMonitor,
				inputBinding,
				MenubarCategory.Analyse, null);
			// Registering the menu item first means the command exists before the view model is
			// assigned, but the command's handler needs _monitorViewModel when it runs.
			_monitorViewModel = Container.Resolve<MonitorViewModel>();
			_monitorViewModel.Initialize(ModuleName);
			RegionManager.Regions["MainRegion"].Add(_monitorViewModel.View);
		}

		private void ExecuteCmdOpenMonitor()
		{
			_monitorViewModel.OpenFile();
		}

		#region Module Composition
		/// <summary>
		/// The ref delegate lets the caller read the view model's current state later, rather than
		/// a snapshot taken now. The incoming state is applied before the view is returned.
		/// </summary>
		public override Core.Lib.Interface.IView StartUp(string serializedState, ref Func<string> serialize)
		{
			serialize = () => _monitorViewModel.SerializedState;
			_monitorViewModel.SerializedState = serializedState;
			return _monitorViewModel.View;
		}

		public override bool CanClose()
		{
			return _monitorViewModel == null ? true : _monitorViewModel.CanClose();
		}

		public bool PauseDataReading(bool pause)
		{
			if (_monitorViewModel != null)
			{
				_monitorViewModel.PauseDataReading = pause;
				// Returns the flag as the view model reports it after assignment, so the caller
				// sees the effective pause state.
				return _monitorViewModel.PauseDataReading;
			}
			return false;
		}

		public void StopMonitor()
		{
			if (_monitorViewModel != null)
				_monitorViewModel.StopMonitor();
		}

		public override void ShutDown()
		{
			if (_monitorViewModel != null)
			{
				_monitorViewModel.PauseDataReading = false;
				_monitorViewModel.ShutDown();
			}
		}

		public bool ShowDataloggerData(uint sampleInterval_us, ref DataloggerConfiguration conf, ref DataloggerSampleSets samplesets)
		{
			// The configuration and sample sets are passed by ref, so the view model may replace
			// them. The method returns false when no view model exists.
			return _monitorViewModel==null ? false : _monitorViewModel.ShowDataloggerData(sampleInterval_us, ref conf, ref samplesets);
		}

		public bool InitialiseMonitor()
		{
			return _monitorViewModel==null ? false : _monitorViewModel.InitialiseMonitor();
		}

		public bool IsMonitorRunning
		{
			get
			{
				return _monitorViewModel==null ? false : _monitorViewModel.IsMonitorRunning;
			}
		}

		public void AddParameters(System.Collections.Generic.List<ParameterBaseDTO> parameterDtoList)
		{
			if (_monitorViewModel != null)
				_monitorViewModel.AddParameters(parameterDtoList);
		}
		#endregion
	}
}
