/*
 * Loads a recorded measurement file into the model and the monitor view. loadFile checks the view,
 * the file's existence and the free disk space, then runs FileReadingThread through the progress
 * window; that thread calls FileReading and stores any exception in the model. FileReading parses
 * a binary layout in a fixed order: header tag, samples per signal, start time, signal counts,
 * sample interval, signal definitions, arithmetic signals that point to signals by index, and
 * finally each signal's samples. Samples that do not fit in the in-memory buffer go to chunk
 * files. loadFile then reads ReadingState and ReadingException back from the model to report
 * errors, reset the axes and zoom, and fill the display buffer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Threading;
using Core.Lib.Localization;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
	public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
	{
		/// <summary>
		/// Read Data from File.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void FileReading()
		{
			// Reset first so a FormatError left by an earlier load cannot carry over to this one.
			_model.ReadingState = FileReadingState.Ok;
			GetProgressWindow().Progress = 0;
			// The file is opened before the try block, so if opening fails no reader exists and
			// the exception goes straight to FileReadingThread.
			BinaryReader reader = new BinaryReader(File.Open(_model.FilePath, FileMode.Open, FileAccess.Read));
			try
			{
				string s = reader.ReadString();
				switch (s)
				{
					case "Brivotra@MPR_v.1.0":
					case "Brivotra@MPR_v.1.1":
					case "Brivotra@PRE_v.1.2":
					case "Brivotra_v.1.5":
					case "Brivotra_v.1.6":
					case "MPR_Composer6_V1":
					case "MPR_Composer6_V2":
						break;
					default:
						_model.ReadingState = FileReadingState.FormatError;
						// Returning here still runs the finally block that disposes the reader;
						// loadFile then reports the format error and returns false.
						return;
				}

				// Number of samples stored for each signal; the data loop below reads this many
				// doubles per signal.
				int number = reader.ReadInt32();
				_model.StartTime = DateTime.FromBinary(reader.ReadInt64());
				int sigCount = reader.ReadInt32();
				int arithSigCount = reader.ReadInt32();
				_model.MonitorSettings.SampleInterval = reader.ReadInt32();

				// Previous signals are dropped only after the header has passed the tag check.
				_model.Signals.Clear();
				_model.ArithmeticSignals.Clear();

				//Read Signal Data
				for (int i = 0; i < sigCount; i++)
				{
					// Every read must follow the exact order in which the file was written,
					// because a single mismatch shifts all later fields.
					Signal signal = new Signal(reader.ReadString(), 0, 0, null, _messageWindowService);
					signal.Group = reader.ReadInt32();
					signal.Index = reader.ReadInt32();
					signal.FaceName = reader.ReadString();
					signal.DisplayFormat = (DisplayFormat)reader.ReadInt32();
					Color Col = convert(reader.ReadString());
					signal.SignalPen.Color = Col;
					signal.SignalPen.DashStyle = (DashStyle)reader.ReadInt32();
					signal.SignalPen.Width = (float)reader.ReadDouble();
					signal.MinValue = reader.ReadDouble();
					signal.MaxValue = reader.ReadDouble();
					signal.Offset = reader.ReadDouble();
					signal.Scale = reader.ReadDouble();
					signal.Unit = reader.ReadString();
					// Only the two newer tags store bit names; a count of zero leaves the signal's
					// BitNames unchanged.
					if (s == "MPR_Composer6_V2" || s == "MPR_Composer6_V1")
					{
						int len = reader.ReadInt32();
						if (len > 0)
						{
							List<string> BitNames = new List<string>();

							for (int j = 0; j < len; j++)
							{
								string name = reader.ReadString();
								BitNames.Add(name);
							}
							signal.BitNames = BitNames;
						}
					}
					_model.Signals.Add(signal);
				}

				//Read Arithmetic Signal Data
				for (int i = 0; i < arithSigCount; i++)
				{
					ArithmeticSignal aSig = new ArithmeticSignal(_messageWindowService);
					aSig.Name = reader.ReadString();
					ArithmeticSignal aSigTemp = aSig;
					int sig1 = reader.ReadInt32();
					// Both operands are positions in the signal list that was just read, so
					// arithmetic signals can only refer to plain signals.
					aSigTemp.SignalA = _model.Signals[sig1];
					int sig2 = reader.ReadInt32();
					aSigTemp.SignalB = _model.Signals[sig2];
					string s1 = reader.ReadString();
					// The operator is stored as the enum's name text, and any text other than ADD,
					// SUB or DIV becomes MUL.
					if (s1 == ArithmeticOperator.Operator.ADD.ToString())
					{
						aSigTemp.ArithmeticOper = ArithmeticOperator.Operator.ADD;
					}
					else if (s1 == ArithmeticOperator.Operator.SUB.ToString())
					{
						aSigTemp.ArithmeticOper = ArithmeticOperator.Operator.SUB;
					}
					else if (s1 == ArithmeticOperator.Operator.DIV.ToString())
					{
						aSigTemp.ArithmeticOper = ArithmeticOperator.Operator.DIV;
					}
					else
					{
						aSigTemp.ArithmeticOper = ArithmeticOperator.Operator.MUL;
					}
					aSigTemp.SignalPen.Color = convert(reader.ReadString());
					aSigTemp.SignalPen.DashStyle = (DashStyle)reader.ReadInt32();
					aSigTemp.SignalPen.Width = (float)reader.ReadDouble();
					aSigTemp.MinValue = reader.ReadDouble();
					aSigTemp.MaxValue = reader.ReadDouble();
					aSigTemp.Offset = reader.ReadDouble();
					aSigTemp.Scale = reader.ReadDouble();
					_model.ArithmeticSignals.Add(aSig);
				}

				//Create Data File
				ReinitializeSignalData();
				InitializeLogFile();
				ClearBuffers();

				//Read Data Info.
				for (int i = 0; i < _model.Signals.Count; i++)
				{
					// With 25000 samples and a DataBufferLength of 10000, two chunk files of 10000
					// are written (fileCount 0 and 1) and 5000 samples stay in DataBuffer. Because
					// the test is strict, exactly 10000 samples stay entirely in memory.
					int dataCount = number;
					int fileCount = 0;
					while (dataCount > DataBufferLength)
					{
						BinaryWriter writer = new BinaryWriter(new FileStream(GenerateTxtFileName(_model.FileName, fileCount, i), FileMode.Create));
						try
						{
							for (int j = 0; j < DataBufferLength; j++)
							{
								double data = reader.ReadDouble();
								writer.Write(data);
								// Progress moves only while chunk files are written, so a file
								// that fits in the buffer jumps straight to 100 at the end.
								GetProgressWindow().Progress = (int)(100.0 * (i * number + fileCount * DataBufferLength + j) / (_model.Signals.Count * number));
							}
						}
						finally
						{
							if (writer != null)
							{
								writer.Dispose();
							}
						}
						dataCount -= DataBufferLength;
						fileCount++;
					}
					for (int j = 0; j < dataCount; j++)
					{
						_model.DataBuffer[i][j] = reader.ReadDouble();
					}
					// Each signal overwrites these values, but they depend only on number and
					// DataBufferLength, so every signal produces the same pair.
					_model.IndexMeasurement = fileCount;
					_model.IndexCurrentDataBatch = dataCount;
				}

				// Only these four tags carry a trailing measurement time; the three older tags get
				// 0.
				if (s == "Brivotra_v.1.5" || s == "Brivotra_v.1.6" || s == "MPR_Composer6_V1" || s == "MPR_Composer6_V2")
				{
					_model.MeasurementTimeInSeconds = reader.ReadDouble();
				}
				else
				{
					_model.MeasurementTimeInSeconds = 0;
				}

				GetProgressWindow().Progress = 100;
			}
			finally
			{
				if (reader != null)
				{
					reader.Dispose();
				}
			}
		}

		/// <summary>
		/// Convert color string expressions to Color
		/// </summary>
		/// <param name="c">color information</param>
		/// <returns>converted Color</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private Color convert(string c)
		{
			// Empty text and text that is not an integer both fall back to GetCurveColor(1).
			if (string.IsNullOrEmpty(c))
			{
				return GetCurveColor(1);
			}
			int intColor;
			if (Int32.TryParse(c, out intColor))
			{
				// The integer is read as packed ARGB, so its top byte becomes the alpha.
				return Color.FromArgb(intColor);
			}
			return GetCurveColor(1);
		}


		#region Thread for Read File

		/// <summary>
		/// Thread for Read File
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected void FileReadingThread()
		{
			// Cleared before each run so that loadFile sees only the failure from this read.
			_model.ReadingException = null;
			try
			{
				FileReading();
			}
			catch (ThreadAbortException)
			{
				// An abort leaves ReadingException null and skips the wait below.
				_logger.Error("FileReadingThread Closed");
				return;
			}
			catch (Exception error)
			{
				_logger.Error("File Read Exception Error:" + _model.FilePath + "\n" + error);
				_model.ReadingException = error;
			}

			// Holds the thread for three seconds after reading ends, whether it succeeded or
			// failed.
			Thread.Sleep(3000);
		}

		#endregion

		/// <summary>
		/// File Loading
		/// </summary>
		/// <param name="path">File path</param>
		/// <returns>success</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool loadFile(string path)
		{
			// Without a view nothing is checked or loaded.
			if (_view == null)
			{
				return false;
			}
			FileInfo file = new FileInfo(path);
			if (!file.Exists)
			{
				_logger.Error(GetLangString("File Load Done") + "\n" + path);
				_messageWindowService.ShowDialog(DialogType.Error, new Core.Lib.UserControls.MessageWindowServices.DialogConfiguration(GetLangString("File Load Done") + "\n" + path, GetLangString("Error"), new Guid("{140EF8E4-B527-437E-A031-777DF72B1E58}")));
				return false;
			}
			// Converts bytes to MB, so 52428800 bytes gives 50.0. The load is refused if free
			// space minus that size falls below the configured minimum.
			double length = file.Length / 1048576.0;
			if (_model.MonitorSettings.GetFreeDiskSpaceForTemporaryFilesMB() - length < _model.MonitorSettings.MinimumFreeDiskSpace)
			{
				_logger.Error(GetLangString("Error") + ": " + GetLangString("Load Data File First"));
				_messageWindowService.ShowDialog(DialogType.Error, new Core.Lib.UserControls.MessageWindowServices.DialogConfiguration(GetLangString("Error"), GetLangString("Load Data File First"), new Guid("{E1D6F7F8-9AA4-42B2-8ACB-90C0A60EC318}")));
				return false;
			}

			_model.FileLoops = 0;
			_model.ComposerVersion = ComposerVersion;
			_model.FilePath = path;
			GetProgressWindow().AbortPossible = true;
			GetProgressWindow().InfoMessage = GetLangString("Loading File");
			// FileReadingThread sets ReadingState and ReadingException, which the checks below
			// read.
			GetProgressWindow().ShowModeless(new ThreadStart(FileReadingThread));
			if (GetProgressWindow().Aborted)
			{
				// An aborted load still ends with the signals cleared and false returned by the
				// check further down.
				_model.MonitorMode = MonitorMode.FileData;
			}

			// Unlike FormatError, a ReadError only shows the dialog, and loading continues.
			if (_model.ReadingState == FileReadingState.ReadError)
			{
				_logger.Error(GetLangString("File Read Error") ?? string.Empty);
				_messageWindowService.ShowDialog(DialogType.Error, new Core.Lib.UserControls.MessageWindowServices.DialogConfiguration(GetLangString("File Read Error"), GetLangString("Error"), new Guid("{3C9A51E2-7B84-4D1F-9E26-A05B8F13C7D4}")));
			}
			if (_model.ReadingState == FileReadingState.FormatError)
			{
				_logger.Error(GetLangString("File Format Error") ?? string.Empty);
				_messageWindowService.ShowDialog(DialogType.Error, new Core.Lib.UserControls.MessageWindowServices.DialogConfiguration(GetLangString("File Format Error"), GetLangString("Error"), new Guid("{8F27D4B0-1E6C-4A93-B5D8-62C0E7A94F15}")));
				// Nothing was read: the file is not loaded, and the signals on the monitor stay.
				return false;
			}

			// After an exception the lists and buffers are emptied, but the axis and display reset
			// below still runs before false is returned.
			if (_model.ReadingException != null)
			{
				_logger.Error(GetLangString("Load File Error") + "\n" + path);
				_messageWindowService.ShowDialog(DialogType.Error, new Core.Lib.UserControls.MessageWindowServices.DialogConfiguration(GetLangString("Load File Error") + ": " + path + "\n" + GetLangString("Description") + "\n" + _model.ReadingException.ToString(), GetLangString("Error"), new Guid("{D51B6E83-2A0F-4C7E-8D94-3F7A12B6E0C9}")));
				_model.Signals.Clear();
				_model.ArithmeticSignals.Clear();
				ReinitializeSignalData();
				ClearBuffers();
			}

			double measurementTime = GetMeasurementTimeInSeconds();
			// A 42.7-second measurement gives an axis length of 43. Measurements of 100 seconds or
			// more keep the current axis length.
			if (measurementTime < 100)
			{
				_model.XAxisLength = (int)measurementTime + 1;
				if (_model.XAxisLength > 100)
				{
					_model.XAxisLength = 100;
				}
				MonCtrlStyle.TimeScaleLength = _model.XAxisLength;
				_view.TextBoxScaleX.Text = _model.XAxisLength.ToString();
			}
			_view.HScrollBar.Value = 0;
			DialogZoom.ZoomFactorX = 1d;
			DialogZoom.ZoomFactorY = 1d;
			_model.SampleCount = GetMeasurementIndex();
			InitDisplayBuffer();
			FetchDataIntoDisplayBuffer(-1);

			// Both an abort and an exception end here, so FilesOnMonitor and the monitor mode are
			// left unchanged.
			if (GetProgressWindow().Aborted || _model.ReadingException != null)
			{
				_model.Signals.Clear();
				return false;
			}

			// A successful load replaces the list with this single path.
			_model.FilesOnMonitor.Clear();
			_model.FilesOnMonitor.Add(path);
			_model.MonitorMode = MonitorMode.FileData;
			return true;
		}
	}
}
