/*
 * Loads recorded data files dropped onto the monitor and rebuilds the item list from the resulting
 * signals. OnFileDragEnter accepts a file drop only while the monitor is neither paused nor
 * running. OnFileDrop asks to stop the monitor, loads each dropped file either as a replacement or
 * appended to the loaded data, then resets scroll, zoom and the signal table before
 * InitializeListColumns refills the rows. ReadFileData checks a file's header and returns a count
 * read from it. The autoStart field is true while a drop is loading and false once the drop
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Security;
using Core;
using System.Runtime.CompilerServices;

namespace MonCtrlLib
{
	public partial class MonitorControl : UserControl
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static int GreatestCommonDivisor(int i, int j)
		{
			// Inputs below 1 return 1 rather than counting down to zero, where the modulo would
			// divide by zero.
			if (i < 1 || j < 1)
			{
				return 1;
			}
			int Result = i;
			if (Result > j)
			{
				Result = j;
			}
			// Counts down from the smaller value until it divides both; for 12 and 18 it starts at
			// 12 and stops at 6.
			while (i % Result != 0 || j % Result != 0)
			{
				Result--;
			}
			return Result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int ReadFileData(string path, out int ontie_num)
		{
			int Result = 0;
			ontie_num = 0;
			BinaryReader binReader = new BinaryReader((Stream)OpenFile(path, FileMode.Open, FileAccess.Read));
			try
			{
				string str = (string)ReadText(binReader);
				// Only these header strings are accepted; any other header shows an error box, and
				// the method returns 0 with ontie_num left at 0.
				if (IsEqualText(str, FormatItem(13328))
					|| IsEqualText(str, FormatItem(12868))
					|| IsEqualText(str, FormatItem(13140))
					|| IsEqualText(str, FormatItem(12964))
					|| IsEqualText(str, FormatItem(13056))
					|| IsEqualText(str, FormatItem(13424))
					|| IsEqualText(str, FormatItem(13236)))
				{
					// After the header text come ontie_num, a timestamp and two counts that are
					// read only to advance the reader, then the count that is returned.
					ontie_num = ReadCount(binReader);
					ReadTimestamp(binReader);
					ReadCount(binReader);
					ReadCount(binReader);
					Result = ReadCount(binReader);
				}
				else
				{
					ShowMessageWithOptions(ConvertValue(FormatItem(13772)), ConvertValue(FormatItem(770)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			finally
			{
				// Runs even when a read throws, so the opened file is always released.
				if (binReader != null)
				{
					DisposeObject(binReader);
				}
			}
			return Result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnFileDragEnter(object sender, DragEventArgs e)
		{
			// Paused and running monitors both refuse drops, so files load only while monitoring
			// is stopped.
			if (monitorState == MonitorState.paused)
			{
				e.Effect = DragDropEffects.None;
				return;
			}
			if (monitorState == MonitorState.running)
			{
				e.Effect = DragDropEffects.None;
				return;
			}
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnFileDrop(object sender, DragEventArgs e)
		{
			string[] array = null;
			bool flag = false;
			try
			{
				if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
				{
					array = (string[])e.Data.GetData(DataFormats.FileDrop);
					// Cancelling here returns at once, skipping the list refresh at the end.
					if (ConfirmStopMonitor(true) == DialogResult.Cancel)
					{
						return;
					}
					flag = false;
					// With file data already shown, Yes appends the dropped files, No clears the
					// log and replaces the data, and Cancel abandons the drop.
					if (GetMonitorMode() == MonitorMode.FileData)
					{
						DialogResult dialogResult = ShowMessageWithOptions(ConvertValue(FormatItem(18376)), ConvertValue(FormatItem(18426)), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
						if (dialogResult == DialogResult.Cancel)
						{
							return;
						}
						if (dialogResult == DialogResult.Yes)
						{
							flag = true;
						}
						else if (dialogResult == DialogResult.No)
						{
							InitializeLogFile();
							flag = false;
						}
					}
					autoStart = true;
					string[] array2 = array;
					for (int num = 0; num < array2.Length; num++)
					{
						string text = array2[num];
						bool loaded;
						if (flag)
						{
							loaded = TryLoadSignal(text);
						}
						else
						{
							// Only the first file of a replacing drop clears the name list; flag
							// becomes true afterwards, so later files are appended through
							// TryLoadSignal.
							ClearStringList(fileNames);
							loaded = LoadFile(text);
						}
						// One failed file resets to online mode with empty buffers and skips the
						// remaining files.
						if (!loaded)
						{
							InitializeBuffers();
							InitializeSignalTable();
							InitializeLogFile();
							SetMonitorMode(MonitorMode.OnLineData);
							break;
						}
						flag = true;
					}
					if (GetMonitorMode() != MonitorMode.FileData)
					{
						RaiseMonitorUpdated();
					}
					else
					{
						RaiseFilesUpdated();
					}
				}
				SetScrollPosition(timeScrollBar, 0);
				SetZoomFactorX(zoomDialog, 1.0);
				SetZoomFactorY(zoomDialog, 1.0);
				InitializeSignalTable();
				EvaluateFormula(-1);
			}
			catch (Exception)
			{
			}
			// Reached even when the try block throws, because the catch takes no action, so every
			// drop that wasn't cancelled refreshes the list and controls and clears autoStart.
			InitializeListColumns();
			ComputeSeries();
			SyncCheckBoxes();
			RefreshItems();
			SetControlsEnabled(true);
			autoStart = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeListColumns()
		{
			itemList.Items.Clear();
			// Columns are created only on the first call; later calls just clear and refill the
			// rows.
			if (itemList.Columns.Count == 0)
			{
				itemList.Columns.Add((string)ConvertValue(FormatItem(18468)), 300, HorizontalAlignment.Left);
				itemList.Columns.Add((string)ConvertValue(FormatItem(18488)), 50, HorizontalAlignment.Left);
				itemList.Columns.Add((string)ConvertValue(FormatItem(1802)), 50, HorizontalAlignment.Left);
				itemList.Columns.Add((string)ConvertValue(FormatItem(18506)), 100, HorizontalAlignment.Left);
				itemList.Columns.Add((string)ConvertValue(FormatItem(18526)), 50, HorizontalAlignment.Left);
				itemList.Columns.Add((string)ConvertValue(FormatItem(18552)), 100, HorizontalAlignment.Center);
				itemList.Columns.Add((string)ConvertValue(FormatItem(18570)), 100, HorizontalAlignment.Center);
				itemList.Columns.Add((string)FormatItem(18588), 100, HorizontalAlignment.Center);
				itemList.Columns.Add((string)FormatItem(18596), 100, HorizontalAlignment.Center);
				itemList.Columns.Add((string)FormatItem(18604), 100, HorizontalAlignment.Center);
				itemList.Columns.Add((string)FormatItem(18618), 100, HorizontalAlignment.Center);
				itemList.Columns.Add((string)ConvertValue(FormatItem(18632)), 100, HorizontalAlignment.Center);
				itemList.Columns.Add((string)ConvertValue(FormatItem(18662)), 100, HorizontalAlignment.Center);
			}
			// Signals come first, then combined channels; with 3 signals and 2 channels, rows 0–2
			// use GetSignals and rows 3–4 use GetChannels()[0] and [1].
			ListViewItem[] array = new ListViewItem[GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels())];
			for (int num = 0; num < GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels()); num++)
			{
				if (num >= GetSignalCount(GetSignals()))
				{
					var info = GetChannels()[num - GetSignalCount(GetSignals())];
					array[num] = new ListViewItem((string)GetSignalName(info));
				}
				else
				{
					var data = GetSignals()[num];
					array[num] = new ListViewItem((string)GetChannelLabel(data));
				}
				// The item text fills the first column and twelve blank subitems fill the other
				// twelve of the thirteen columns.
				for (int i = 0; i < 12; i++)
				{
					array[num].SubItems.Add("");
				}
			}
			itemList.Items.AddRange(array);
		}
	}
}
