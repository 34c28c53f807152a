using System;
using Core.Lib.Extensions;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using Core.Lib.Interface;
using Core.Lib.UserControls;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.UsageAnalytics;
using static System.String;

namespace MonCtrlLib
{
	/// <summary>
	/// Coordinates actions between the MonitorControlViewer, MonitorControlModel and the PSMSOPCClient
	/// </summary>
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
		/// <summary>
		/// Handler for toolboxButtonShowMeasuringPoints_Click event
		/// </summary>
		public void toolboxButtonShowMeasuringPoints_Click(object sender, EventArgs e)
		{
			if (_view == null || _disposed)
				return;
			if (_model.IsLocked)
				return;
			if (!_view.ToolboxButtonShowMeasuringPoints.Enabled)
				return;

			// Each click toggles the flag, and the tooltip names the action the next click will
			// perform.
			if (_model.ShowMeasuringPoints)
			{
				_model.ShowMeasuringPoints = false;
				_model.ToolTip.SetToolTip(_view.ToolboxButtonShowMeasuringPoints,
					GetLangString(@"Show measuring points"));
			}
			else
			{
				_model.ShowMeasuringPoints = true;
				_model.ToolTip.SetToolTip(_view.ToolboxButtonShowMeasuringPoints,
					GetLangString(@"Hide measuring points"));
			}

			_view.ChartCtrl.Refresh();
		}

		/// <summary>
		/// Removes all signals of the model from the server's monitoring.
		/// </summary>
		private void DelCachedSignal()
		{
			if ((_model.Signals.Count > 0))
			{
				string[] signals = new string[_model.Signals.Count];
				// A signal without a drive parameter leaves a null entry in the array handed to
				// StopMonitoring; the others name their drive as channel-node, the server's format.
				for (int i = 0; i < _model.Signals.Count; i++)
					if (_model.Signals[i].ParameterDto != null)
					{
						signals[i] = _model.Signals[i].ParameterDto.Channel + "-" + _model.Signals[i].ParameterDto.Node;
					}

				OPCServer.StopMonitoring(signals);
			}

			// The monitored items are cleared even when the model has no signals.
			OPCServer.ClearItemsFromMonitoring();
		}

		/// <summary>
		/// Handler for toolboxButtonStartMonitor_Click event
		/// </summary>
		public void toolboxButtonStartMonitor_Click(object sender, EventArgs e)
		{
			if (_disposed)
				return;
			if (!_model.IsLocked)
				StartMonitoring();
		}

		/// <summary>
		/// Handle the monitor start.
		/// </summary>
		private void StartMonitoring()
		{
			if (_view == null)
				return;
			if (!_view.ToolboxButtonStartMonitor.Enabled)
				return;
			if (ConfirmStartMonitoring() == MessageBoxResult.Yes)
				ShowOnlineLineDiagram();
		}

		/// <summary>
		/// Outside online data asks whether the data service is left and the original setting
		/// restored; Yes rebuilds the buffers and returns to online data, idle (035's confirmation
		/// before the start, the signal selection and the monitor settings).
		/// </summary>
		private MessageBoxResult ConfirmStartMonitoring()
		{
			if (_model.MonitorMode == MonitorMode.OnLineData)
				return MessageBoxResult.Yes;

			_messageWindowService.ShowDialog(DialogType.Question, new DialogConfiguration(
				"Do you want to disable the data service\nand restore the original setting?",
				"There are some settings changed when in the monitor.",
				MessageWindowServiceIds.GeneralMessageWindowSid, MessageBoxButton.YesNo));
			MessageBoxResult result = _messageWindowService.Result;
			if (result == MessageBoxResult.Yes)
			{
				ReinitializeSignalData();
				ClearBuffers();
				_model.MonitorMode = MonitorMode.OnLineData;
				StopMonitoring();
				_model.MonitorState = MonitorState.idle;
				ReadClick2Xml(true);
			}
			return result;
		}

		/// <summary>
		/// Prepares a new folder for this run's data: the old folders and the current one are
		/// deleted, and a folder of the temporary-files path named by date and time (digits and
		/// underscores, the names IsMeasurementFileName takes for measurement folders) is created
		/// and becomes the current one (FileName, where the display reader reads the batch files).
		/// </summary>
		private void InitializeLogFile()
		{
			StopAndDeleteTemporaryFiles(false, true);
			try
			{
				if (!IsNullOrEmpty(_model.FileName) && _fileSystem.Directory.Exists(_model.FileName))
					_fileSystem.Directory.Delete(_model.FileName, true);
			}
			catch
			{
			}
			string folder = _fileSystem.Path.Combine(_model.MonitorSettings.PathOfTemporaryFiles, DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss"));
			// Runs started within the same second get trailing underscores until the name is unique.
			while (_fileSystem.Directory.Exists(folder))
				folder += "_";
			try
			{
				_fileSystem.Directory.CreateDirectory(folder);
			}
			catch (Exception e)
			{
				_logger.Error(GetLangString("E00003006ExceptionCreatingDirectory") + folder + GetLangString("ValidationErrHdr") + e);
			}
			_model.FileName = folder;
		}

		/// <summary>
		/// Show 'online' line diagram. 
		/// </summary>
		private void ShowOnlineLineDiagram()
		{
			if (_view == null)
				return;

			_usageAnalyticsCollector.PublishFormData("Start monitoring");

			// A paused monitor resumes from the newest data without resetting the diagram or
			// restarting the server subscription.
			if (_model.MonitorState == MonitorState.paused)
			{
				_view.HScrollBar.Value = 0;
				FetchDataIntoDisplayBuffer(-1);
				_model.MonitorState = MonitorState.running;
				return;
			}

			System.Drawing.Point mousePosition = Cursor.Position;
			// Cancel in the saving prompt leaves the current monitoring state unchanged.
			if (ProcessExternalPause(true) == MessageBoxResult.Cancel)
				return;

			_model.MonitorMode = MonitorMode.OnLineData;
			StopMonitor();
			_model.MonitorState = MonitorState.idle;
			_view.Cursor = Cursors.WaitCursor;
			// The saving prompt may move the cursor, so its position from before the prompt is put
			// back.
			Cursor.Position = mousePosition;
			// DoEvents lets pending messages run before the reset, so the busy and disposed state
			// is checked again right after it.
			System.Windows.Forms.Application.DoEvents();

			if (_disposed || _model.IsLocked)
				return;

			ClearDisplay();
			_model.FilesOnMonitor.Clear();
			ReinitializeSignalData();
			ClearBuffers();
			InitializeLogFile();
			_view.HScrollBar.Value = 0;
			_model.SampleCount = 0;
			FetchDataIntoDisplayBuffer(-1);
			SaveDefaultConfiguration(true);
			DialogZoom.ResetZoom();
			_view.HScrollBar.Value = 0;
			_view.ChartCtrl.Refresh();

			if (_model.MonitorState == MonitorState.idle && (_model.Signals.Count > 0))
			{
				List<string> fileNames = new List<string>();
				foreach (ISignal signal in _model.Signals)
				{
					// Each item names the signal's drive as channel-node (the server's format); a
					// signal with neither parameter yields an empty name, and the filter below drops it.
					string itemName = (signal.ParameterDto != null)
						? signal.ParameterDto.Channel + "-" + signal.ParameterDto.Node
						: (signal.AppParameterDto != null)
							? signal.AppParameterDto.Channel + "-" + signal.AppParameterDto.Node
							: string.Empty;

					// only unique file names are collected
					if (!itemName.IsNullOrEmpty() && !fileNames.Contains(itemName))
						fileNames.Add(itemName);
				}

				// Adding all the unique file names into the "string" array "items".
				string[] items = new string[fileNames.Count];
				int i = 0;
				while (i < fileNames.Count)
				{
					items[i] = fileNames[i];
					i++;
				}

				string respond = "";

				// The sample interval (microseconds) is divided by 1000, so the server gets whole
				// milliseconds and any fraction is cut off, as 035 passes it.
				if (OPCServer.StartMonitoring(items, (uint)_model.MonitorSettings.SampleInterval / 1000, ref respond))
				{
					// The disable-polling checkbox decides whether the server's polling stops or
					// resumes once monitoring has started.
					if (_view.CheckBoxDisablePolling.Checked)
						OPCServer.StopPollingItems();
					else
						OPCServer.ResumePollingItems();
				}
				else
				{
					_model.MonitorState = MonitorState.idle;
					string message = GetLangString(@"Monitoring could not be started.") + @" " + respond;
					_logger.Error(GetLangString(@"Monitoring could not be started.") + @" Server response: " + respond);
					_messageWindowService.ShowDialog(DialogType.Error,
						new DialogConfiguration(message, "", new Guid("5b1a6c3e-0000-4000-8000-000000000001"),
							MessageBoxButton.OK, null, null, ContentDisplayMethod.Text, null, null, null));
					// The cached signals are removed after a failed start so that none remain from
					// the attempt; the monitor stays idle.
					DelCachedSignal();
					_view.Cursor = Cursors.Default;
					return;
				}
			}

			_model.StartTime = DateTime.Now;
			_model.MonitorState = MonitorState.running;
			_view.Cursor = Cursors.Default;
		}
	}
}
