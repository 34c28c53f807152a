/*
 * Imports a recorded signal file into the monitor by appending its signals and combined channels
 * to the current lists and moving its samples into per-block files or the in-memory buffer.
 * OpenSignalFile stores the path in inputPath and starts FileAddingThread on the progress worker.
 * That thread runs LoadSignals and keeps any exception in threadException. OpenSignalFile then
 * reads that field and lastResult to choose a message and to decide whether to reset the signal
 * lists and buffers.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Core.Lib;
using App.Drives.Parameters;
using StartupLoader;
using Alarms;
using static Core.Lib.ApiApp;


namespace MonCtrlLib {
	public partial class MonitorControl : UserControl {

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadSignals()
		{
			// The limit flag and the number of signals actually kept are declared outside the try
			// so the limit check after the reader is closed can still use them.
			bool tooManySignals = false;
			int signalsToAdd = 0;
			lastResult = 0;
			try
			{
				SetWorkerPriority(progressWorker, 0);
				BinaryReader binaryReader = new BinaryReader(new FileStream(inputPath, FileMode.Open, FileAccess.Read));
				try
				{
					string version = binaryReader.ReadString();
					// Only the seven listed format headers are accepted; any other header sets
					// lastResult to 1 and returns before anything is added.
					if (!IsEqualText(version, FormatItem(12868))
						&& !IsEqualText(version, FormatItem(12964))
						&& !IsEqualText(version, FormatItem(13056))
						&& !IsEqualText(version, FormatItem(13140))
						&& !IsEqualText(version, FormatItem(13236))
						&& !IsEqualText(version, FormatItem(13328))
						&& !IsEqualText(version, FormatItem(13424)))
					{
						lastResult = 1;
						return;
					}
					int sampleCount = binaryReader.ReadInt32();
					// The timestamp and the later integer are read only to move the stream past
					// them; their values are not used.
					ToDateTime(ReadTimestamp(binaryReader));
					int signalCount = binaryReader.ReadInt32();
					int combinedCount = binaryReader.ReadInt32();
					binaryReader.ReadInt32();
					signalsToAdd = signalCount;
					// Example with a limit of 32: 28 signals and 2 channels loaded, file holds 5
					// signals and 1 combined channel, so 36 exceeds 32, 2 slots remain and only
					// the first 2 file signals are kept.
					if (GetSignals().Count + GetChannels().Count + signalCount + combinedCount > MaxNumberOfSignals)
					{
						tooManySignals = true;
						int available = MaxNumberOfSignals - GetSignals().Count - GetChannels().Count;
						signalsToAdd = available < 1 ? 0 : available;
					}
					// When the limit leaves no room, nothing is read past the header and the
					// method goes straight to throwing the limit exception.
					if (signalsToAdd > 0 || !tooManySignals)
					{
						// Combined channels store signal positions relative to this file, so they
						// are shifted by the count of signals that existed before the import.
						int firstIndex = GetSignals().Count;
						for (int i = 0; i < signalCount; i++)
						{
							string name = binaryReader.ReadString();
							int group = binaryReader.ReadInt32();
							int index = binaryReader.ReadInt32();
							string signalName = binaryReader.ReadString();
							DisplayFormat displayFormat = (DisplayFormat)binaryReader.ReadInt32();
							Color color = CreateColor(ParseInt(binaryReader.ReadString()));
							DashStyle dashStyle = (DashStyle)binaryReader.ReadInt32();
							float lineWidth = (float)binaryReader.ReadDouble();
							double minimum = binaryReader.ReadDouble();
							double maximum = binaryReader.ReadDouble();
							double scale = binaryReader.ReadDouble();
							double offset = binaryReader.ReadDouble();
							string unit = binaryReader.ReadString();
							List<string> tags = null;
							int tagCount = 0;
							// Tags are read for every record of these two formats, even records
							// that are skipped, so the stream stays aligned on the next record.
							if (IsEqualText(version, FormatItem(13424)) || IsEqualText(version, FormatItem(13328)))
							{
								tags = new List<string>();
								tagCount = binaryReader.ReadInt32();
								if (tagCount > 0)
								{
									for (int j = 0; j < tagCount; j++)
									{
										string tag = binaryReader.ReadString();
										tags.Add(tag);
									}
								}
							}
							// Records beyond the allowed count are still read in full above but
							// are not added.
							if (i < signalsToAdd)
							{
								DriveParameterView signal = new DriveParameterView(name, 0.0, 0.0, null);
								SetSignalGroup(signal, group);
								SetSignalIndex(signal, index);
								SetSignalName(signal, signalName);
								SetDisplayFormat(signal, displayFormat);
								SetLineColor(GetDisplayText(signal), color);
								SetDashStyle(GetDisplayText(signal), dashStyle);
								SetLineWidth(GetDisplayText(signal), lineWidth);
								SetSignalMinimum(signal, minimum);
								SetSignalMaximum(signal, maximum);
								SetSignalScale(signal, scale);
								SetSignalOffset(signal, offset);
								SetSignalUnit(signal, unit);
								if (IsEqualText(version, FormatItem(13424)) || IsEqualText(version, FormatItem(13328)))
								{
									signal.SetTags(tags);
								}
								GetSignals().Add(signal);
							}
						}
						for (int k = 0; k < combinedCount; k++)
						{
							// Line color, dash style and width are applied to the channel's
							// result, and the limits and alarm bounds are read in a fixed order
							// that must match the file layout.
							ChannelSettings combined = new ChannelSettings();
							SetCombinedName(combined, binaryReader.ReadString());
							int indexA = binaryReader.ReadInt32();
							SetSignalA(combined, GetSignals()[indexA + firstIndex]);
							int indexB = binaryReader.ReadInt32();
							SetSignalB(combined, GetSignals()[indexB + firstIndex]);
							string operatorText = binaryReader.ReadString();
							if (operatorText == ArithmeticOprator.ADD.ToString())
							{
								SetOperator(combined, ArithmeticOprator.ADD);
							}
							else if (operatorText == ArithmeticOprator.SUB.ToString())
							{
								SetOperator(combined, ArithmeticOprator.SUB);
							}
							else if (operatorText == ArithmeticOprator.DIV.ToString())
							{
								SetOperator(combined, ArithmeticOprator.DIV);
							}
							else
							{
								// Any operator text other than the ADD, SUB and DIV names becomes
								// MUL.
								SetOperator(combined, ArithmeticOprator.MUL);
							}
							SetLineColor(GetResult(combined), CreateColor(ParseInt(binaryReader.ReadString())));
							SetDashStyle(GetResult(combined), (DashStyle)binaryReader.ReadInt32());
							SetLineWidth(GetResult(combined), (float)binaryReader.ReadDouble());
							SetCombinedMinimum(combined, binaryReader.ReadDouble());
							SetCombinedMaximum(combined, binaryReader.ReadDouble());
							SetAlarmLow(combined, binaryReader.ReadDouble());
							SetAlarmHigh(combined, binaryReader.ReadDouble());
							GetChannels().Add(combined);
						}
						// Samples are split into files of one sample period each. Example: 2500
						// samples with a period of 1000 give 2 full blocks and 500 left over.
						int fullBlocks = sampleCount / GetSamplePeriod();
						for (int signal = 0; signal < signalsToAdd; signal++)
						{
							// Progress runs from 0 toward 100 by signal; with 4 signals it reports
							// 0, 25, 50 and 75, then 100 at the end.
							SetWorkerPriority(progressWorker, (int)(100.0 * signal / signalsToAdd));
							for (int block = 0; block < fullBlocks; block++)
							{
								// The expression Count minus signalsToAdd plus signal points at
								// the newly added signals at the end of the list; with 20 existing
								// and 3 added, signal 0 maps to position 20.
								BinaryWriter binaryWriter = new BinaryWriter(new FileStream(BuildFilePath(basePath, block, GetSignals().Count - signalsToAdd + signal), FileMode.Create));
								try
								{
									for (int n = 0; n < GetSamplePeriod(); n++)
									{
										binaryWriter.Write(binaryReader.ReadDouble());
									}
								}
								finally
								{
									if (binaryWriter != null)
									{
										DisposeObject(binaryWriter);
									}
								}
							}
							// If the recording is shorter than the block count, the leftover
							// samples go into one block file padded with a fixed filler. Example:
							// 4 blocks, 2 full and 500 left gives block 2 with 500 samples and 500
							// fillers, then block 3 all filler.
							if (fullBlocks < blockCount)
							{
								int remaining = sampleCount - fullBlocks * GetSamplePeriod();
								BinaryWriter partialWriter = new BinaryWriter(new FileStream(BuildFilePath(basePath, fullBlocks, GetSignals().Count - signalsToAdd + signal), FileMode.Create));
								try
								{
									for (int n = 0; n < GetSamplePeriod(); n++)
									{
										if (n >= remaining)
										{
											partialWriter.Write(1.122334455667789e+17);
										}
										else
										{
											partialWriter.Write(binaryReader.ReadDouble());
										}
									}
								}
								finally
								{
									if (partialWriter != null)
									{
										DisposeObject(partialWriter);
									}
								}
								for (int block = fullBlocks + 1; block < blockCount; block++)
								{
									BinaryWriter emptyWriter = new BinaryWriter(new FileStream(BuildFilePath(basePath, block, GetSignals().Count - signalsToAdd + signal), FileMode.Create));
									try
									{
										for (int n = 0; n < GetSamplePeriod(); n++)
										{
											emptyWriter.Write(1.122334455667789e+17);
										}
									}
									finally
									{
										if (emptyWriter != null)
										{
											DisposeObject(emptyWriter);
										}
									}
								}
								// In this branch the in-memory buffer for the signal is filled
								// only with a different constant, since all of its data went to
								// files.
								if (samples[GetSignals().Count - signalsToAdd + signal] == null)
								{
									samples[GetSignals().Count - signalsToAdd + signal] = new double[GetSamplePeriod()];
								}
								for (int n = 0; n < GetSamplePeriod(); n++)
								{
									samples[GetSignals().Count - signalsToAdd + signal][n] = 9.87654321e+09;
								}
							}
							else
							{
								// When every block is already full, the leftover samples go to the
								// in-memory buffer rather than to a file, padded with the same
								// constant used above.
								if (samples[GetSignals().Count - signalsToAdd + signal] == null)
								{
									samples[GetSignals().Count - signalsToAdd + signal] = new double[GetSamplePeriod()];
								}
								int remaining = sampleCount - fullBlocks * GetSamplePeriod();
								for (int n = 0; n < GetSamplePeriod(); n++)
								{
									if (n < remaining)
									{
										samples[GetSignals().Count - signalsToAdd + signal][n] = binaryReader.ReadDouble();
									}
									else
									{
										samples[GetSignals().Count - signalsToAdd + signal][n] = 9.87654321e+09;
									}
								}
							}
						}
						SetWorkerPriority(progressWorker, 100);
					}
				}
				finally
				{
					if (binaryReader != null)
					{
						DisposeObject(binaryReader);
					}
				}
			}
			catch (Exception inner)
			{
				// Any read or write failure is wrapped with the file path and the inner message.
				// Entry 1 is set to a marker that OpenSignalFile checks to decide whether to roll
				// back.
				Exception ex = new Exception((string)JoinStrings(new string[]
				{
					(string)ConvertValue(FormatItem(13516)),
					(string)FormatItem(92),
					inputPath,
					(string)FormatItem(8880),
					(string)ConvertValue(FormatItem(12524)),
					(string)FormatItem(9048),
					(string)GetErrorMessage(inner)
				}));
				AddEntry(GetErrorData(ex), 0, ConvertValue(FormatItem(770)));
				AddEntry(GetErrorData(ex), 1, FormatItem(11174));
				throw ex;
			}
			// The limit error is raised after the reader is closed and after any allowed signals
			// were added, so a partial import remains in place.
			if (tooManySignals)
			{
				Exception limitException;
				if (signalsToAdd <= 0)
				{
					limitException = new Exception((string)FormatItem(13660));
				}
				else
				{
					limitException = new Exception((string)JoinFour(ConvertValue(FormatItem(13566)), FormatItem(92), signalsToAdd.ToString(), ConvertValue(FormatItem(13606))));
				}
				// Entry 1 carries a different marker than read errors, so OpenSignalFile only
				// shows this message and keeps the added signals.
				AddEntry(GetErrorData(limitException), 0, ConvertValue(FormatItem(718)));
				AddEntry(GetErrorData(limitException), 1, FormatItem(0));
				throw limitException;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void FileAddingThread()
		{
			// The field is cleared first so a failure from an earlier import is not reported
			// again.
			threadException = null;
			try
			{
				LoadSignals();
			}
			catch (Exception ex)
			{
				threadException = ex;
			}
			// After loading ends, the thread waits three more seconds before returning.
			Thread.Sleep(3000);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool OpenSignalFile(string fileName)
		{
			inputPath = fileName;
			SetRunning(progressWorker, true);
			SetWorkerName(progressWorker, ConvertValue(FormatItem(13706)));
			// The result checks below rely on threadException and lastResult, which the worker
			// thread sets.
			StartWorker(progressWorker, new ThreadStart(FileAddingThread));
			if (threadException != null)
			{
				// A read failure shows an error dialog and then clears the signals and channels
				// and rebuilds the buffers and signal table, so a half-read file is not left in
				// place.
				if (IsEqualText((string)GetEntry(GetErrorData(threadException), 1), FormatItem(11174)))
				{
					ShowMessageWithOptions(GetErrorMessage(threadException), (string)GetEntry(GetErrorData(threadException), 0), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					ClearSignals(GetSignals());
					ClearCombinedSignals(GetChannels());
					InitializeBuffers();
					InitializeSignalTable();
					return false;
				}
				// Other failures, such as the signal limit, show an information dialog and
				// continue with whatever was added.
				ShowMessageWithOptions(GetErrorMessage(threadException), (string)GetEntry(GetErrorData(threadException), 0), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else if (lastResult == 1)
			{
				ShowMessageWithOptions(ConvertValue(FormatItem(13772)), ConvertValue(FormatItem(770)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			// If the worker still reports running, the method returns false without refreshing the
			// list columns or re-enabling the controls.
			if (IsWorkerRunning(progressWorker))
			{
				return false;
			}
			InitializeListColumns();
			SetControlsEnabled(true);
			return true;
		}
	}
}
