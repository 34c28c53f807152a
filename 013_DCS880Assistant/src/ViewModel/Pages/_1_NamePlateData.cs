/*
 * Builds the first assistant step: it reads the nameplate configuration, loads each listed drive
 * parameter from the drive's parameter source on a background worker, and fills four bound control
 * collections with editors for them. Initialize shows a loading window and starts the worker. The
 * worker queues each control onto the UI dispatcher, and the completion handler closes the loading
 * window and shuts the assistant if loading failed. ResetConfiguration and ShowResetHelp are
 * separate actions that write one fixed parameter and open this step's help topic.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using DCS880_Assistant.Model;
using DCS880_Assistant.View.Components;

namespace DCS880_Assistant.ViewModel.Pages
{
	public class _1_NamePlateData : PageViewModel
	{
	    public _1_NamePlateData(AssistantViewModel assistant) : base(assistant)
	    {
	    }

		/// <summary>
		/// These bound collections are filled from the worker through the dispatcher, so they must
		/// be assigned before Initialize runs; the queued Add calls use them as they stand.
		/// </summary>
		public ObservableCollection<System.Windows.Controls.Control> GeneralParameters { get; set; }
		public ObservableCollection<System.Windows.Controls.Control> MotorNameplateData { get; set; }
		public ObservableCollection<System.Windows.Controls.Control> Protections { get; set; }
		public override int StepNumber => 1;

		public ObservableCollection<System.Windows.Controls.Control> SupplyData { get; set; }
		#region functions

		/// <summary>
		/// The callback runs right after the worker starts, not after loading finishes, so the
		/// collections may still be filling when it is called.
		/// </summary>
		public override void Initialize(Action callback)
		{
			ShowLoadingWindow();
			BackgroundWorker worker = new BackgroundWorker();
			worker.DoWork += Worker_DoWork;
			worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
			worker.RunWorkerAsync();
			callback();
		}
		public void ResetConfiguration()
		{
			IUiDrive iDrive = Assistant.Drive;
			IDriveParameterSource parameterSource;
			// Resolves the parameter source for the drive's current channel and node, the same way
			// the worker does.
			parameterSource = Assistant.Server.GetParameterSource(iDrive.Channel, iDrive.DriveNode);
			// Group 96, index 15; writing "1" to its Value is the only effect, and a null result
			// is logged and leaves the drive untouched.
			ParameterViewModel parameter = LoadParameter(parameterSource, 96, 15);
			
			if (parameter == null)
			{
				Logger.Instance.Error("LoadParameter returned null for Group 96, Index 15 in ResetConfiguration");
				return;
			}
			
			parameter.Value = "1";

		}
		public void ShowResetHelp()
		{
			// The help key is the step number as text, "1" here, plus the topic name.
			AssistantExtensions.ShowHelp(StepNumber.ToString(), "Reset_Factory");
		}
		private void Worker_DoWork(object sender, DoWorkEventArgs e)
		{
			NamePlateData namePlateData;
			namePlateData = Assistant.Config.Parameters.NamePlateData;
			// Each of the four lists must exist; the first missing one is logged and the worker
			// reports false, which makes the completion handler close the assistant.
			if (namePlateData.GeneralParameters == null)
			{
				Logger.Instance.Error("namePlateData.GeneralParameters is undefined in Worker_DoWork");
				e.Result = false;
				return;
			}
			if (namePlateData.MotorNameplateData == null)
			{
				Logger.Instance.Error("namePlateData.MotorNameplateData is undefined in Worker_DoWork");
				e.Result = false;
				return;
			}
			if (namePlateData.Protections == null)
			{
				Logger.Instance.Error("namePlateData.Protections is undefined in Worker_DoWork");
				e.Result = false;
				return;
			}
			if (namePlateData.SupplyData == null)
			{
				Logger.Instance.Error("namePlateData.SupplyData is undefined in Worker_DoWork");
				e.Result = false;
				return;
			}
			IUiDrive iDrive = Assistant.Drive;
			IDriveParameterSource parameterSource = Assistant.Server.GetParameterSource(iDrive.Channel, iDrive.DriveNode);
			// Controls are created and added on the UI thread, so the worker captures the
			// application dispatcher and queues each Add with BeginInvoke instead of touching the
			// collections itself.
			Dispatcher dispatcher = Application.Current.Dispatcher;
			// Result starts true and is cleared only by a failed load; on failure the loop returns
			// at once, but Adds already queued for earlier parameters still run.
			e.Result = true;
			foreach (DCS880Parameter item in namePlateData.GeneralParameters)
			{
				ParameterViewModel param = LoadParameter(parameterSource, item);
				if (param == null)
				{
					Logger.Instance.Error(string.Format("LoadParameter returned null for Group {0}, Index {1} in Worker_DoWork", item.Group, item.Index));
					e.Result = false;
					return;
				}
				// General parameters get a value list narrowed to the item's visible selection
				// entries, plus flags for arbitrary values and dependent parameters; the other
				// three groups use a plain GeneralParameter.
				FilteredValueList filtered = new FilteredValueList(param.ValueList, item.VisibleSelectionListItems);
				{
					ConfigurationParameter config = new ConfigurationParameter(param, filtered, item.AllowArbitraryValues, item.HasDependentParameters);
					// Each iteration declares its own config, so every queued delegate captures
					// its own value rather than the last one.
					dispatcher.BeginInvoke((Action)delegate
					{
						GeneralParameters.Add(new DCS880_Assistant.View.Components.ConfigurationParameter(config, StepNumber.ToString()));
					}, Array.Empty<object>());
				}
			}
			foreach (DCS880Parameter nameplateParameter in namePlateData.MotorNameplateData)
			{
				ParameterViewModel nameplateViewModel = LoadParameter(parameterSource, nameplateParameter);
				if (nameplateViewModel == null)
				{
					Logger.Instance.Error(string.Format("LoadParameter returned null for Group {0}, Index {1} in Worker_DoWork", nameplateParameter.Group, nameplateParameter.Index));
					e.Result = false;
					return;
				}
				{
					dispatcher.BeginInvoke((Action)delegate
					{
						MotorNameplateData.Add(new GeneralParameter(nameplateViewModel, StepNumber.ToString()));
					}, Array.Empty<object>());
				}
			}
			foreach (DCS880Parameter protection in namePlateData.Protections)
			{
				ParameterViewModel param3 = LoadParameter(parameterSource, protection);
				if (param3 == null)
				{
					Logger.Instance.Error(string.Format("LoadParameter returned null for Group {0}, Index {1} in Worker_DoWork", protection.Group, protection.Index));
					e.Result = false;
					return;
				}
				{
					dispatcher.BeginInvoke((Action)delegate
					{
						Protections.Add(new GeneralParameter(param3, StepNumber.ToString()));
					}, Array.Empty<object>());
				}
			}
			foreach (DCS880Parameter supplyParameter in namePlateData.SupplyData)
			{
				ParameterViewModel supplyViewModel = LoadParameter(parameterSource, supplyParameter);
				if (supplyViewModel == null)
				{
					Logger.Instance.Error(string.Format("LoadParameter returned null for Group {0}, Index {1} in Worker_DoWork", supplyParameter.Group, supplyParameter.Index));
					e.Result = false;
					return;
				}
				{
					dispatcher.BeginInvoke((Action)delegate
					{
						SupplyData.Add(new GeneralParameter(supplyViewModel, StepNumber.ToString()));
					}, Array.Empty<object>());
				}
			}
		}
		private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			CloseLoadingWindow();
			// Error is tested first because reading Result on a worker that threw raises an
			// exception; either a thrown error or a false result closes the assistant window.
			if (e.Error != null || !(bool)e.Result)
			{
				Assistant.CloseWindow(true);
			}
		}

		#endregion
	}
}
