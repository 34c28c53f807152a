/*
 * Gives MonitorControl a one-time static setup and a set of internal static helpers that take
 * untyped object arguments, cast them to the concrete type, and forward one call or property
 * access. The static constructor runs once, before the first use of any MonitorControl member, so
 * LaunchStartup and the shared fileMutex are ready before any instance exists. Callers hold
 * references as object and go through these helpers. Each helper does a direct cast, so passing
 * the wrong runtime type throws InvalidCastException at the call rather than returning a default.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Threading;
using System.Linq;
using System.IO;
using Core.Lib;
using Core.Lib.Interface;
using Core.Lib.Device;
using App.Drives.Parameters;
using App.Charting;
using DocumentCache;
using Alarms;
using StartupLoader;


namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl
    {
        #region constructor and destructor

        /// <summary>
        /// The order matters here: LaunchStartup runs first, then m_dictionary is reset (IsEnabled
        /// returns true), and fileMutex is created last. fileMutex is created unowned and unnamed,
        /// so it is shared only within this process.
        /// </summary>
        static MonitorControl()
        {
            LaunchStartup();
            if (IsEnabled())
            {
                m_dictionary = null;
            }
            fileMutex = new Mutex();
        }

        #endregion

        #region private function

        private bool ProcessSignal(DriveParameterView signal)
        {
            // The result comes straight from CheckServerAccess for the given signal; no other
            // state is consulted.
            return CheckServerAccess(signal);
        }

        #endregion

        #region Common

        internal static object ToLowerText(object text)
        {
            // A null text passes the cast but then throws NullReferenceException on ToLower.
            // ToLower uses the current culture, so the result can differ between locales.
            return ((string)(text)).ToLower();
        }

        internal static bool IsEnabled()
        {
            // IsEnabled returns true and IsDemoMode returns false unconditionally, so code that
            // branches on them always takes the same path.
            return true;
        }

        internal static bool IsDemoMode()
        {
            return false;
        }

        internal static object FormatItem(int index)
        {
            return ResourceStrings.ResourceStrings.GetString(index);
        }

        internal static object ConvertValue(object value)
        {
            return Translate(value);
        }

        internal static DialogResult ShowMessageWithOptions(object text, object caption, MessageBoxButtons buttons, MessageBoxIcon icon)
            => MessageBox.Show((string)text, (string)caption, buttons, icon);

        /// <summary>
        /// Set returns true when the event was signalled; every thread waiting in WaitForHandle on
        /// the same handle can then proceed.
        /// </summary>
        internal static bool SignalEvent(object handle) => ((EventWaitHandle)handle).Set();
        internal static void SleepThread(int milliseconds) => Thread.Sleep(milliseconds);
        internal static void AbortThread(object thread) => ((Thread)thread).Abort();
        internal static void SetVisible(object control, bool visible) => ((Control)control).Visible = visible;
        internal static DialogResult ShowMessage(object text, object caption) => MessageBox.Show((string)text, (string)caption);
        internal static int GetChannel(object signal) => ((DriveParameterView)signal).Channel;
        /// <summary>
        /// The size reported here is the integer returned by ResolveNode on the signal.
        /// </summary>
        internal static int GetSignalSize(object signal) => ((DriveParameterView)signal).ResolveNode();
        internal static object GetDriveInfo(object server, int channel, int drive) => ((Core.Lib.Interface.IServer)server).GetDrive(channel, drive);
        /// <summary>
        /// RemoveAt shifts every later signal down by one. For a list of 3, index 3 or -1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static void RemoveSignalAt(object list, int index) => ((List<DriveParameterView>)list).RemoveAt(index);
        internal static bool IsChecked(object checkBox) => ((CheckBox)checkBox).Checked;
        internal static void SetChecked(object checkBox, bool value) => ((CheckBox)checkBox).Checked = value;
        internal static int GetSignalCount(object list) => ((List<DriveParameterView>)list).Count;
        internal static void ClearCombinedSignals(object list) => ((List<ChannelSettings>)list).Clear();
        internal static void InvalidateControl(object control) => ((Control)control).Invalidate();
        /// <summary>
        /// FileSystemInfo.Exists reflects the state cached when the info object was created or last
        /// refreshed, not a live check. GetFileLength throws FileNotFoundException when the file is
        /// absent.
        /// </summary>
        internal static bool FileExists2(object info) => ((FileSystemInfo)info).Exists;
        internal static long GetFileLength(object info) => ((FileInfo)info).Length;
        internal static int GetTimeScaleLength(object appearance) => ((ChartAppearance)appearance).TimeScaleLength;
        internal static int GetSampleInterval(object settings) => ((DocumentCacheSettings)settings).SampleInterval;
        internal static int GetCombinedCount(object list) => ((List<ChannelSettings>)list).Count;
        /// <summary>
        /// For a one-dimensional array of length 5, dimension 0 gives 4; an empty array gives -1. A
        /// dimension past the rank throws IndexOutOfRangeException.
        /// </summary>
        internal static int GetArrayUpperBound(object array, int dimension) => ((Array)array).GetUpperBound(dimension);
        internal static void ClearColumns(object columns) => ((List<List<double>>)columns).Clear();
        /// <summary>
        /// CreateDirectory also creates missing parent folders and does nothing if the folder
        /// exists. It returns the DirectoryInfo, boxed as object.
        /// </summary>
        internal static object EnsureDirectory(object path) => Directory.CreateDirectory((string)path);
        /// <summary>
        /// Casting null to string is allowed and concatenation treats null as empty, so
        /// JoinThree(null, "a", "b") gives "ab".
        /// </summary>
        internal static object JoinThree(object first, object second, object third) => ((string)first + (string)second + (string)third);
        internal static DateTime GetCurrentTime() => DateTime.Now;
        /// <summary>
        /// Null elements in the array count as empty, but a null array throws
        /// ArgumentNullException.
        /// </summary>
        internal static object JoinStrings(object parts) => string.Concat((string[])parts);
        internal static object JoinTwo(object first, object second) => ((string)first + (string)second);
        internal static bool DirectoryExists(object path) => Directory.Exists((string)path);
        internal static bool IsEmptyText(object text) => string.IsNullOrEmpty((string)text);
        /// <summary>
        /// With recursive false, a folder that still holds files or subfolders throws IOException.
        /// </summary>
        internal static void DeleteDirectory(object path, bool recursive) => Directory.Delete((string)path, recursive);
        /// <summary>
        /// The returned object is the folder path from GetFolderPath on the cache settings.
        /// </summary>
        internal static object ReadSamples(object settings) => ((DocumentCacheSettings)settings).GetFolderPath();
        internal static object ListDirectories(object path) => Directory.GetDirectories((string)path);
        /// <summary>
        /// String equality here is ordinal and case-sensitive, so "A" and "a" differ, and two nulls
        /// compare equal.
        /// </summary>
        internal static bool IsNotEqual(object first, object second) => ((string)first != (string)second);
        /// <summary>
        /// The value is written to the loader's IsCancelled flag.
        /// </summary>
        internal static void SetRunning(object loader, bool value) => ((LoaderForm)loader).IsCancelled = value;
        internal static void SetWorkerName(object loader, object text) => ((LoaderForm)loader).SetStatusText((string)text);
        internal static void StartWorker(object loader, object start) => ((LoaderForm)loader).StartLoading((ThreadStart)start);
        internal static void DisposeObject(object disposable) => ((IDisposable)disposable).Dispose();
        /// <summary>
        /// GetSignalValue returns the signal's lower limit and GetSignalAverage its upper limit;
        /// SetSignalScale and SetSignalOffset write the same two limits.
        /// </summary>
        internal static double GetSignalValue(object signal) => ((DriveParameterView)signal).GetLowerLimit();
        internal static double GetSignalAverage(object signal) => ((DriveParameterView)signal).GetUpperLimit();
        /// <summary>
        /// These return ComputeSizeMb and GetMaxEntries from the cache settings.
        /// </summary>
        internal static long GetAcquisitionTicks(object settings) => ((DocumentCacheSettings)settings).ComputeSizeMb();
        internal static int GetAcquisitionCount(object settings) => ((DocumentCacheSettings)settings).GetMaxEntries();
        internal static int GetColumnCount(object columns) => ((List<List<double>>)columns).Count;
        internal static object GetErrorMessage(object exception) => ((Exception)exception).Message;
        /// <summary>
        /// Monitor.Exit throws SynchronizationLockException unless the calling thread currently
        /// holds the lock through Monitor.Enter on the same object.
        /// </summary>
        internal static void ReleaseLock(object lockObject) => Monitor.Exit(lockObject);
        /// <summary>
        /// WaitOne has no timeout, so the caller blocks until another thread signals the handle.
        /// </summary>
        internal static bool WaitForHandle(object handle) => ((WaitHandle)handle).WaitOne();

        /// <summary>
        /// File.Delete does not throw when the file is already missing, but it does throw if the
        /// folder in the path does not exist.
        /// </summary>
        internal static void DeleteFile(object path) => File.Delete((string)path);
        /// <summary>
        /// Each double is written as 8 bytes. ReadSampleValue reads it back only if the reader is
        /// positioned at the same offset.
        /// </summary>
        internal static void WriteDouble(object writer, double value) => ((BinaryWriter)writer).Write(value);
        internal static int GetValueCount(object values) => ((List<double>)values).Count;
        internal static void ClearValues(object values) => ((List<double>)values).Clear();
        /// <summary>
        /// The value goes to the loader's Progress property.
        /// </summary>
        internal static void SetWorkerPriority(object loader, int value) => ((LoaderForm)loader).Progress = value;
        /// <summary>
        /// The returned stream is boxed as object. The caller owns it and must dispose it or close
        /// the wrapping reader or writer.
        /// </summary>
        internal static object OpenFile(object path, FileMode mode, FileAccess access) => System.IO.File.Open((string)path, mode, access);
        internal static void CloseWriter(object writer) => ((BinaryWriter)writer).Close();
        internal static object OpenFileWithMode(object path, FileMode mode) => System.IO.File.Open((string)path, mode);
        internal static double ReadSampleValue(object reader) => ((BinaryReader)reader).ReadDouble();
        internal static void CloseReader(object reader) => ((BinaryReader)reader).Close();
        internal static void SetSampleInterval(object settings, int value) => ((DocumentCacheSettings)settings).SampleInterval = value;
        internal static bool IsWorkerRunning(object loader) => ((LoaderForm)loader).IsLoading;
        /// <summary>
        /// The result comes from GreatestCommonDivisor applied to the two arguments.
        /// </summary>
        internal static int ComputeOffset(int first, int second) => GreatestCommonDivisor(first, second);
        /// <summary>
        /// GetTempFileName creates an empty file on disk and returns its full path. The caller must
        /// delete the file.
        /// </summary>
        internal static object CreateTempFile() => System.IO.Path.GetTempFileName();
        /// <summary>
        /// BinaryReader.ReadString expects a 7-bit-encoded length prefix, which matches strings
        /// written with BinaryWriter.Write(string).
        /// </summary>
        internal static object ReadText(object reader) => ((BinaryReader)reader).ReadString();
        internal static uint GetStringHash(object text) => HashUtility.ComputeStringHash((string)text);
        internal static bool IsEqualText(object first, object second) => ((string)first == (string)second);
        internal static int ReadCount(object reader) => ((BinaryReader)reader).ReadInt32();
        /// <summary>
        /// The Int64 read here is meant for ToDateTime. DateTime.FromBinary decodes values made by
        /// DateTime.ToBinary, which keep the DateTimeKind.
        /// </summary>
        internal static long ReadTimestamp(object reader) => ((BinaryReader)reader).ReadInt64();
        internal static DateTime ToDateTime(long data) => DateTime.FromBinary(data);
        /// <summary>
        /// Convert.ToInt32 returns 0 for null and throws FormatException for text such as "12a", or
        /// OverflowException past Int32 range.
        /// </summary>
        internal static int ParseInt(object text) => Convert.ToInt32((string)text);
        /// <summary>
        /// The int packs alpha in the high byte, then red, green and blue. For example,
        /// unchecked((int)0xFF0000FF) gives opaque blue.
        /// </summary>
        internal static Color CreateColor(int argb) => Color.FromArgb(argb);
        internal static void SetSignalGroup(object signal, int value) => ((DriveParameterView)signal).Group = value;
        internal static void SetSignalIndex(object signal, int value) => ((DriveParameterView)signal).Index = value;
        internal static void SetSignalName(object signal, object name) => ((DriveParameterView)signal).SetCustomName((string)name);
        internal static void SetDisplayFormat(object signal, DisplayFormat format) => ((DriveParameterView)signal).DisplayFormat = format;
        /// <summary>
        /// The display text is the object returned by GetParameterState.
        /// </summary>
        internal static object GetDisplayText(object signal) => ((DriveParameterView)signal).GetParameterState();
        internal static void SetLineColor(object pen, Color color)
        {
            ((ChartAppearance.PenStyle)pen).Color = color;
        }
        internal static void SetDashStyle(object pen, System.Drawing.Drawing2D.DashStyle style)
        {
            ((ChartAppearance.PenStyle)pen).DashStyle = style;
        }
        internal static void SetLineWidth(object pen, float width)
        {
            ((ChartAppearance.PenStyle)pen).Width = width;
        }
        internal static void SetSignalMinimum(object signal, double value)
        {
            ((DriveParameterView)signal).MinValue = value;
        }
        internal static void SetSignalMaximum(object signal, double value)
        {
            ((DriveParameterView)signal).MaxValue = value;
        }
        internal static void SetSignalScale(object signal, double value)
        {
            ((DriveParameterView)signal).SetLowerLimit(value);
        }
        internal static void SetSignalOffset(object signal, double value)
        {
            ((DriveParameterView)signal).SetUpperLimit(value);
        }
        internal static void SetSignalUnit(object signal, object unit)
        {
            ((DriveParameterView)signal).SetUnit((string)unit);
        }
        internal static void SetCombinedName(object combined, object name)
        {
            ((ChannelSettings)combined).Name = (string)name;
        }
        internal static void SetSignalA(object combined, object signal)
        {
            ((ChannelSettings)combined).SignalA = (DriveParameterView)signal;
        }
        internal static void SetSignalB(object combined, object signal)
        {
            ((ChannelSettings)combined).SignalB = (DriveParameterView)signal;
        }
        /// <summary>
        /// The operator is stored through WriteOperation and not a property setter, and GetResult
        /// reads back through ReadMeasurement.
        /// </summary>
        internal static void SetOperator(object combined, ArithmeticOprator operation)
        {
            ((ChannelSettings)combined).WriteOperation(operation);
        }
        internal static object GetResult(object combined)
        {
            return ((ChannelSettings)combined).ReadMeasurement();
        }
        internal static void SetCombinedMinimum(object combined, double value)
        {
            ((ChannelSettings)combined).MinValue = value;
        }
        internal static void SetCombinedMaximum(object combined, double value)
        {
            ((ChannelSettings)combined).MaxValue = value;
        }
        internal static void SetAlarmLow(object combined, double value)
        {
            ((ChannelSettings)combined).AlarmLow = value;
        }
        internal static void SetAlarmHigh(object combined, double value)
        {
            ((ChannelSettings)combined).AlarmHigh = value;
        }
        internal static object GetErrorData(object exception)
        {
            // Exception.Data is an IDictionary, so AddEntry and GetEntry can attach and read
            // context on it.
            return ((Exception)exception).Data;
        }
        internal static void AddEntry(object dictionary, object key, object value)
        {
            ((IDictionary)dictionary).Add(key, value);
        }
        internal static object JoinFour(object first, object second, object third, object fourth)
        {
            return ((string)first + (string)second + (string)third + (string)fourth);
        }
        internal static object GetEntry(object dictionary, object key)
        {
            // For Hashtable and for generic Dictionary accessed through IDictionary, a missing key
            // returns null instead of throwing.
            return ((IDictionary)dictionary)[key];
        }
        internal static void ClearSignals(object list)
        {
            ((List<DriveParameterView>)list).Clear();
        }
        internal static int GetScrollValue(object scrollBar)
        {
            // The value always lies between the scroll bar's Minimum and Maximum.
            return ((ScrollBar)scrollBar).Value;
        }
        internal static object GetSignalA(object combined)
        {
            return ((ChannelSettings)combined).SignalA;
        }
        #endregion
    }
}
