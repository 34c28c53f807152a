/*
 * Drives the monitor's tool strip. UpdateToolButtons enables or disables each button from the
 * monitor state, the data mode, the composer version, the signal list and the server's drives.
 * Several buttons copy the enabled state of buttons set earlier in the same pass, so the order of
 * its steps matters. The click handlers change that state. A refresh resets buffers, switches to
 * online data, runs an export session and then saves settings. SaveSettings and ResolveFileCount
 * use a configuration file beside the application, with a different file name for Entry and Pro.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.Drives.Parameters;
using Core.Lib;
using ExportModels;

namespace MonCtrlLib
{
	public partial class MonitorControl : UserControl
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CheckServerAccess(DriveParameterView parameter)
		{
			if (ObjectsEqual(null, parameter))
			{
				return false;
			}
			Core.Lib.Interface.IAuthenticatedServer server = OPCServer;
			if (server == null)
			{
				// With no server connected, access is not restricted, so every non-null parameter
				// passes.
				return true;
			}
			return IsAccessGranted(server, GetChannel(parameter), GetParameterId(parameter));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleRefreshClick(object sender, EventArgs e)
		{
			// UpdateToolButtons enables this button only in the idle or stopped state with a
			// composer version set, so clicks at other times do nothing.
			if (!IsControlEnabled(AZQlmBIgom))
			{
				return;
			}
			if (ConfirmStopMonitoring() != DialogResult.Yes)
			{
				return;
			}
			// The first prompt must answer Yes, while this one only has to avoid Cancel, so
			// answering No here still continues the refresh.
			if (ConfirmStopMonitor(true) == DialogResult.Cancel)
			{
				return;
			}
			HideControl(zoomDialog);
			InitializeBuffers();
			monitorState = MonitorState.idle;
			MonitorMode previousMode = GetMonitorMode();
			SetMonitorMode(MonitorMode.OnLineData);
			// The update event fires only when the mode actually changed, for example from file
			// data to online data.
			if (previousMode != GetMonitorMode())
			{
				RaiseMonitorUpdated();
			}
			elapsedSeconds = 0d;
			ExportSession session = new ExportSession();
			try
			{
				AttachSession(session, this);
				RunSession(session);
			}
			finally
			{
				// The session is disposed even if RunSession throws; an exception then skips
				// SaveSettings below.
				if (session != null)
				{
					DisposeObject(session);
				}
			}
			// The mode was just set to online data, so SaveSettings writes only if signals exist
			// and the version is Entry or Pro.
			SaveSettings();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateToolButtons()
		{
			// The two buttons stay locked while the monitor is paused or running.
			if (monitorState == MonitorState.paused || monitorState == MonitorState.running)
			{
				SetControlEnabled(ToolButton01, false);
				SetControlEnabled(ToolButton19, false);
			}
			else
			{
				SetControlEnabled(ToolButton01, true);
				SetControlEnabled(ToolButton19, GetMonitorMode() == MonitorMode.OnLineData && this.ComposerVersion != default(MonCtrlLib.ComposerVersion));
			}
			SetControlEnabled(ToolButton20, GetMarkerCount() != 0);
			if (IsDemoOrOffline || isBusy)
			{
				SetControlEnabled(ToolButton07, false);
				SetControlEnabled(mehlQOIpis, false);
				SetControlEnabled(ToolButton08, false);
			}
			else
			{
				// True only if at least one signal passes ProcessSignal.
				bool hasAccessibleSignals = GetSignalCount(GetSignals()) > 0
					&& ((IEnumerable<DriveParameterView>)GetSignals()).Any(ProcessSignal);
				SetControlEnabled(ToolButton07, monitorState == MonitorState.running);
				SetControlEnabled(mehlQOIpis, this.ComposerVersion != default(MonCtrlLib.ComposerVersion)
					&& (hasAccessibleSignals && GetMonitorMode() == MonitorMode.OnLineData
						&& (monitorState == MonitorState.paused || monitorState == MonitorState.idle || monitorState == MonitorState.stopped)
						|| GetMonitorMode() == MonitorMode.FileData));
				SetControlEnabled(ToolButton08, monitorState == MonitorState.paused || monitorState == MonitorState.running);
			}
			// These three copy the enabled state of buttons set above, so they must stay after
			// those assignments.
			SetControlEnabled(ToolButton23, IsControlEnabled(mehlQOIpis));
			SetControlEnabled(ToolButton22, IsControlEnabled(ToolButton07));
			SetControlEnabled(ToolButton21, IsControlEnabled(ToolButton08));
			// For example, in online mode with the monitor stopped and no file names loaded,
			// saving is enabled even though the first condition fails.
			SetControlEnabled(saveButton, GetMonitorMode() != MonitorMode.OnLineData && bufferIndex > 0
				|| monitorState == MonitorState.stopped && GetStringListCount(fileNames) == 0);
			SetControlEnabled(AZQlmBIgom, (monitorState == MonitorState.idle || monitorState == MonitorState.stopped)
				&& this.ComposerVersion != default(MonCtrlLib.ComposerVersion));
			SetControlEnabled(autoCheckBox, IsControlEnabled(AZQlmBIgom));
			SetControlEnabled(ToolButton15, clickCount != 0);
			// A rate of 0.1 or more disables this button and clears blinkOn. With blinkOn cleared,
			// the check below then also disables ToolButton10 and disarms.
			if (GetScaledRate() < 0.1)
			{
				SetControlEnabled(ToolButton09, true);
			}
			else
			{
				SetControlEnabled(ToolButton09, false);
				blinkOn = false;
			}
			SetControlEnabled(ToolButton05, this.ComposerVersion != MonCtrlLib.ComposerVersion.Entry);
			// For example, a rate of 0.05 with blinkOn set still disables ToolButton10, because
			// 0.05 is not below 0.033.
			if (blinkOn && GetScaledRate() < 0.033)
			{
				SetControlEnabled(ToolButton10, true);
			}
			else
			{
				SetControlEnabled(ToolButton10, false);
				isArmed = false;
			}
			string valueText = (string)GetControlCaption(ValueTextBox);
			ParseValueText(valueText);
			bool canStop = GetStringLength(valueText) != 0
				&& IsControlVisible(timeScrollBar)
				&& GetSelectedIndex(FirstCombo) != -1;
			// The enabled state is written only when it changes, and applyButton always mirrors
			// StopButton.
			if (IsControlEnabled(StopButton) != canStop)
			{
				SetControlEnabled(StopButton, canStop);
				SetControlEnabled(applyButton, IsControlEnabled(StopButton));
			}
			SetControlEnabled(ToolButton25, !alignPending
				&& GetMonitorMode() == MonitorMode.FileData
				&& GetStringListCount(fileNames) >= 2);
			bool hasSignals = GetSignalCount(GetSignals()) != 0;
			SetControlEnabled(ToolButton14, hasSignals);
			SetControlEnabled(ToolButton13, hasSignals);
			// Requires Pro, online data, a monitor that is neither paused nor running, a server
			// reporting more than one drive, and at least one signal.
			SetControlEnabled(ToolButton27, this.ComposerVersion == MonCtrlLib.ComposerVersion.Pro
				&& GetMonitorMode() == MonitorMode.OnLineData
				&& monitorState != MonitorState.paused
				&& monitorState != MonitorState.running
				&& OPCServer != null
				&& OPCServer.GetDrives() != null
				&& GetDriveCount(OPCServer.GetDrives()) > 1
				&& GetSignalCount(GetSignals()) > 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleAlarmButtonClick(object sender, EventArgs e)
		{
			// A disabled button forces the alarm off, restores the normal colour and re-enables
			// the zoom control.
			if (!IsControlEnabled(ToolButton15))
			{
				SetControlBackColor(ToolButton15, GetControlColor());
				isAlarmActive = false;
				SetControlEnabled(GetZoomControl(zoomDialog), true);
				return;
			}
			// The zoom control stays disabled for as long as the alarm is active.
			isAlarmActive = !isAlarmActive;
			SetControlEnabled(GetZoomControl(zoomDialog), !isAlarmActive);
			if (isAlarmActive)
			{
				SetControlBackColor(ToolButton15, GetAlarmColor());
				SetZoomFactorY(zoomDialog, 1d);
				SetControlTooltip(toolTip, ToolButton15, ConvertValue(FormatItem(17610)));
				UpdateSignals();
				InvalidateControl(graphBox);
			}
			else
			{
				SetControlBackColor(ToolButton15, GetWhiteColor());
				SetControlTooltip(toolTip, ToolButton15, ConvertValue(FormatItem(15660)));
				ComputeSeries();
			}
			InvalidateControl(graphBox);
			InvalidateControl(iconPicture);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SaveSettings()
		{
			// Only online sessions that have signals are saved.
			if (GetMonitorMode() != MonitorMode.OnLineData)
			{
				return;
			}
			if (GetSignalCount(GetSignals()) <= 0)
			{
				return;
			}
			// Each version writes its own file; versions other than Entry and Pro save nothing.
			if (this.ComposerVersion == MonCtrlLib.ComposerVersion.Entry)
			{
				string entryPath = (string)CombinePath(GetDirectoryName(GetApplicationPath()), FormatItem(17662));
				SaveConfiguration(entryPath);
			}
			if (this.ComposerVersion == MonCtrlLib.ComposerVersion.Pro)
			{
				string proPath = (string)CombinePath(GetDirectoryName(GetApplicationPath()), FormatItem(17724));
				SaveConfiguration(proPath);
			}
		}

		//读取
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int ResolveFileCount()
		{
			// Returns LoadConfiguration's result for the version's file; versions other than Entry
			// and Pro return 0 without loading.
			if (this.ComposerVersion == MonCtrlLib.ComposerVersion.Entry)
			{
				string entryPath = (string)CombinePath(GetDirectoryName(GetApplicationPath()), FormatItem(17662));
				return LoadConfiguration(entryPath, false);
			}
			if (this.ComposerVersion != MonCtrlLib.ComposerVersion.Pro)
			{
				return 0;
			}
			string proPath = (string)CombinePath(GetDirectoryName(GetApplicationPath()), FormatItem(17724));
			return LoadConfiguration(proPath, false);
		}
	}
}
