/*
 * A set of internal static one-line helpers for the partial class MonitorControlPresenter. Most of
 * them cast an untyped object argument to a WinForms type or a project interface, then read one
 * property, write one property or call one method on it. The rest return a static value such as
 * the mouse position, a stock cursor or a known color. None of them keep state, so call order
 * matters only as it matters to the objects passed in. Because the parameters are typed object, a
 * wrong type throws InvalidCastException at the cast, and a null argument passes the cast but
 * throws NullReferenceException where a helper then uses a member.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO.Abstractions;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// <summary>
        /// Every helper here is marked NoInlining, so the JIT keeps each one as a separate call
        /// frame. This setter writes Left, the x position of the control's left edge in its
        /// parent's client coordinates, with no clamping.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlLeft(object c, int e)
        {
            ((Control)c).Left = e;
        }

        /// <summary>
        /// Color is a struct passed by value, so only the control argument needs a cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlForeColor(object c, Color e)
        {
            ((Control)c).ForeColor = e;
        }

        /// <summary>
        /// Control.Font is an ambient property: when no font is set on the control itself, the
        /// getter returns the parent's font.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetControlFont(object c)
        {
            return ((Control)c).Font;
        }

        /// <summary>
        /// The cursor control comes back as object, so the caller must cast it again before use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCursorCtrl(object c)
        {
            return ((IMonitorControl)c).CursorCtrl;
        }

        /// <summary>
        /// Only getters exist for CurWidthOnLeft and CurWidthOnRight in this set, so these widths
        /// are never written through these helpers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetCurWidthOnLeft(object c)
        {
            return ((IMonitorControlModel)c).CurWidthOnLeft;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetCurWidthOnRight(object c)
        {
            return ((IMonitorControlModel)c).CurWidthOnRight;
        }

        /// <summary>
        /// Reads the same parent-relative Left that SetControlLeft writes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetControlLeft(object c)
        {
            return ((Control)c).Left;
        }

        /// <summary>
        /// The style colors, such as background, rect, active handle and handle, are read straight
        /// from IMonCtrlStyle, so changes to the style object show on the next read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetCursorControlBackgroundColor(object c)
        {
            return ((IMonCtrlStyle)c).CursorControlBackgroundColor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetCursorControlRectColor(object c)
        {
            return ((IMonCtrlStyle)c).CursorControlRectColor;
        }

        /// <summary>
        /// Outlines the points in order and closes the shape from the last point back to the first.
        /// The Pen is not disposed here, so ownership stays with the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawPolygon(object c, object e, object i)
        {
            ((Graphics)c).DrawPolygon((Pen)e, (Point[])i);
        }

        /// <summary>
        /// CursorSelected is a plain int with no range check in either this getter or
        /// SetCursorSelected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetCursorSelected(object c)
        {
            return ((IMonitorControlModel)c).CursorSelected;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetCursorActiveHandleColor(object c)
        {
            return ((IMonCtrlStyle)c).CursorActiveHandleColor;
        }

        /// <summary>
        /// Fills with the default Alternate fill mode. As with DrawPolygon, the caller keeps
        /// ownership of the Brush.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void FillPolygon(object c, object e, object i)
        {
            ((Graphics)c).FillPolygon((Brush)e, (Point[])i);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetCursorHandleColor(object c)
        {
            return ((IMonCtrlStyle)c).CursorHandleColor;
        }

        /// <summary>
        /// While Capture is true, this control receives mouse input even after the pointer leaves
        /// its bounds. That lasts until Capture is set to false or another window takes capture.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlCapture(object c, bool e)
        {
            ((Control)c).Capture = e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCursorSelected(object c, int value)
        {
            ((IMonitorControlModel)c).CursorSelected = value;
        }

        /// <summary>
        /// Control.MousePosition is in screen coordinates, so it needs PointToClient before it can
        /// be compared with control-relative values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point GetMousePosition()
        {
            return Control.MousePosition;
        }

        /// <summary>
        /// Converts screen coordinates to client coordinates. Example: with the client origin at
        /// screen (100,50), the mouse at (130,70) becomes (30,20).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point PointToClient(object c, Point e)
        {
            return ((Control)c).PointToClient(e);
        }

        /// <summary>
        /// Abs(-5) is 5, but Abs(int.MinValue) throws OverflowException because +2147483648 does
        /// not fit in an int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int Abs(int c)
        {
            return Math.Abs(c);
        }

        /// <summary>
        /// The Cursors members are shared static instances, returned as object so they can be
        /// handed to SetMonitorControlCursor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNoMoveHorizCursor()
        {
            return Cursors.NoMoveHoriz;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDefaultCursor()
        {
            return Cursors.Default;
        }

        /// <summary>
        /// The old-seconds and old-cursor values for each side are separate model properties. Each
        /// getter has a matching setter below, so these return whatever was last stored there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetOldSecondsLeft(object c)
        {
            return ((IMonitorControlModel)c).OldSecondsLeft;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetOldCursorLeft(object c)
        {
            return ((IMonitorControlModel)c).OldCursorLeft;
        }

        /// <summary>
        /// The cast is to Label, so any other kind of Control throws here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLabelBorderStyle(object c, BorderStyle e)
        {
            ((Label)c).BorderStyle = e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetOldSecondsRight(object c)
        {
            return ((IMonitorControlModel)c).OldSecondsRight;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetOldCursorRight(object c)
        {
            return ((IMonitorControlModel)c).OldCursorRight;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOldSecondsLeft(object c, double value)
        {
            ((IMonitorControlModel)c).OldSecondsLeft = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOldSecondsRight(object c, double value)
        {
            ((IMonitorControlModel)c).OldSecondsRight = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOldCursorLeft(object c, int value)
        {
            ((IMonitorControlModel)c).OldCursorLeft = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOldCursorRight(object c, int value)
        {
            ((IMonitorControlModel)c).OldCursorRight = value;
        }

        /// <summary>
        /// The drive is returned untyped. The setter below casts back to IDeviceDrive, so a null is
        /// accepted and stored as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetModelDriveOfSignals(object c)
        {
            return ((IMonitorControlModel)c).DriveOfSignals;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetModelDriveOfSignals(object c, object e)
        {
            ((IMonitorControlModel)c).DriveOfSignals = (IDeviceDrive)e;
        }

        /// <summary>
        /// Control.Enabled also reports false when any parent container is disabled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetControlEnabled(object c)
        {
            return ((Control)c).Enabled;
        }

        /// <summary>
        /// Refreshing the signals and showing the dialog are separate calls. Neither helper
        /// triggers the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateArithmeticSignals(object c)
        {
            ((IDialogArithmeticSignals)c).UpdateSignals();
        }

        /// <summary>
        /// ShowDialog is modal and blocks until the dialog closes, then its DialogResult is passed
        /// back unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowArithmeticSignalsDialog(object c)
        {
            return ((IDialogArithmeticSignals)c).ShowDialog();
        }

        /// <summary>
        /// The item list must be an actual string[]. A List&lt;string&gt; or other collection fails
        /// the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StopMonitoring(object c, object e)
        {
            return ((IServer)c).StopMonitoring((string[])e);
        }

        /// <summary>
        /// Resuming and stopping polling (see StopPollingItems) are separate void calls with no
        /// result to check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResumePollingItems(object c)
        {
            ((IServer)c).ResumePollingItems();
        }

        /// <summary>
        /// Cursor.Position uses the same screen coordinates as GetMousePosition. Writing it through
        /// SetCursorPosition moves the system pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point GetCursorPosition()
        {
            return Cursor.Position;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetWaitCursor()
        {
            return Cursors.WaitCursor;
        }

        /// <summary>
        /// The cursor object must be a Cursor, such as one from GetWaitCursor or GetDefaultCursor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMonitorControlCursor(object c, object e)
        {
            ((IMonitorControl)c).Cursor = (Cursor)e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCursorPosition(Point c)
        {
            Cursor.Position = c;
        }

        /// <summary>
        /// DoEvents handles every queued window message before it returns, so other event handlers
        /// can run inside this call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DoEvents()
        {
            Application.DoEvents();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetZoom(object c)
        {
            ((IDialogZoom)c).ResetZoom();
        }

        /// <summary>
        /// The DTO is returned as object. The parameter getters below cast it back to
        /// AppParameterDTO to read Area, Offset and OpcAddress.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAppParameterDto(object c)
        {
            return ((ISignal)c).AppParameterDto;
        }

        /// <summary>
        /// Null, "" and whitespace-only strings all give true, and null passes the string cast. A
        /// non-string argument throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNullOrWhiteSpace(object c)
        {
            return string.IsNullOrWhiteSpace((string)c);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StopPollingItems(object c)
        {
            ((IServer)c).StopPollingItems();
        }

        /// <summary>
        /// Area and Offset are uint, so they can never be negative.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint GetParameterArea(object c)
        {
            return ((AppParameterDTO)c).Area;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint GetParameterOffset(object c)
        {
            return ((AppParameterDTO)c).Offset;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetParameterOpcAddress(object c)
        {
            return ((AppParameterDTO)c).OpcAddress;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ClearItemsFromMonitoring(object c)
        {
            return ((IServer)c).ClearItemsFromMonitoring();
        }

        /// <summary>
        /// Returns the zero-based index of the first match, or -1. Example: IndexOfChar("ab.cd",
        /// '.') is 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int IndexOfChar(object c, char e)
        {
            return ((string)c).IndexOf(e);
        }

        /// <summary>
        /// Takes a start and a length. Continuing the example, SubstringWithLength("ab.cd", 0, 2)
        /// is "ab". A start of -1, or start plus length past the end, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SubstringWithLength(object c, int e, int i)
        {
            return ((string)c).Substring(e, i);
        }

        /// <summary>
        /// Takes the rest of the string from the index. SubstringFrom("ab.cd", 3) is "cd", and a
        /// start equal to the length gives an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SubstringFrom(object c, int e)
        {
            return ((string)c).Substring(e);
        }

        /// <summary>
        /// The cast needs exactly List&lt;DataLoggerSignal&gt;. Another list or collection type
        /// throws, and the same holds for the List&lt;uint&gt; counter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDataLoggerSignalCount(object c)
        {
            return ((List<DataLoggerSignal>)c).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetUseAutoInterval(object c)
        {
            return ((IMonitorSetting)c).UseAutoInterval;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetUIntListCount(object c)
        {
            return ((List<uint>)c).Count;
        }

        /// <summary>
        /// TimeLevel takes a uint, while Multiplier and Mode below take ushort (0 to 65535), so int
        /// values must be narrowed before the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTimeLevel(object c, uint e)
        {
            ((DataloggerConfiguration)c).TimeLevel = e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMultiplier(object c, ushort e)
        {
            ((DataloggerConfiguration)c).Multiplier = e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMode(object c, ushort e)
        {
            ((DataloggerConfiguration)c).Mode = e;
        }

        /// <summary>
        /// The command is written through the DataLogger, and its int result is passed back
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int WriteDataLoggerCommand(object c, ushort e, DataloggerCommand i)
        {
            return ((DataLogger)c).WriteDataLoggerCommand(e, i);
        }

        /// <summary>
        /// Mirrors StopMonitoring: the items must be a string[], and the server's bool is returned
        /// as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AddItemsToMonitoring(object c, object e)
        {
            return ((IServer)c).AddItemsToMonitoring((string[])e);
        }

        /// <summary>
        /// The signal setters store values one by one. Nothing here checks that AlarmLimitLow stays
        /// below AlarmLimitHigh or MinValue below MaxValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAlarmLimitHigh(object c, double value)
        {
            ((ISignal)c).AlarmLimitHigh = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAlarmLimitLow(object c, double value)
        {
            ((ISignal)c).AlarmLimitLow = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDisplayFormat(object c, DisplayFormat value)
        {
            ((ISignal)c).DisplayFormat = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMaxValue(object c, double value)
        {
            ((ISignal)c).MaxValue = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMinValue(object c, double value)
        {
            ((ISignal)c).MinValue = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMask(object c, uint value)
        {
            ((ISignal)c).Mask = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSignalPen(object c, object e)
        {
            ((ISignal)c).SignalPen = (IChartPen)e;
        }

        /// <summary>
        /// SignalA and SignalB accept any ISignal, including null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSignalA(object c, object e)
        {
            ((IArithmeticSignal)c).SignalA = (ISignal)e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSignalB(object c, object e)
        {
            ((IArithmeticSignal)c).SignalB = (ISignal)e;
        }

        /// <summary>
        /// Reads the same flag that SetLoggerDataSaved writes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetLoggerDataSaved(object c)
        {
            return ((IMonitorControlModel)c).LoggerDataSaved;
        }

        /// <summary>
        /// The chart setting dialog is prepared by passing a style to SelectPropertyGrid and the
        /// control to SetMonitorControl, then shown modally by ShowChartSettingDialog.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SelectPropertyGrid(object c, object e)
        {
            ((IDialogChartSetting)c).SelectPropertyGrid((IMonCtrlStyle)e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChartSettingMonitorControl(object c, object e)
        {
            ((IDialogChartSetting)c).SetMonitorControl((IMonitorControl)e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowChartSettingDialog(object c)
        {
            return ((IDialogChartSetting)c).ShowDialog();
        }

        /// <summary>
        /// Drive-level authentication is a property. The server-level check below is a method that
        /// takes two ints, passed through unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsDriveUserAuthenticated(object c)
        {
            return ((IAuthenticatedDrive)c).IsUserAuthenticated;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDriveNode(object c)
        {
            return ((ISignal)c).DriveNode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsServerUserAuthenticated(object c, int e, int i)
        {
            return ((IAuthenticatedServer)c).IsUserAuthenticated(e, i);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMonitorSettingsMonitorControl(object c, object e)
        {
            ((IDialogMonitorSettings)c).SetMonitorControl((IMonitorControl)e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowMonitorSettingsDialog(object c)
        {
            return ((IDialogMonitorSettings)c).ShowDialog();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTextBoxLevel(object c)
        {
            return ((IMonitorControl)c).TextBoxLevel;
        }

        /// <summary>
        /// ListControl.SelectedIndex is -1 when nothing is selected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetSelectedIndex(object c)
        {
            return ((ListControl)c).SelectedIndex;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetAlignmentRunning(object c)
        {
            return ((IMonitorControlModel)c).AlignmentRunning;
        }

        /// <summary>
        /// Known colors are returned by value as Color structs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetWhiteSmoke()
        {
            return Color.WhiteSmoke;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAutoScale(object c, bool value)
        {
            ((IMonitorControlModel)c).AutoScale = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetComboZoomY(object c)
        {
            return ((IDialogZoom)c).ComboZoomY;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetLimeGreen()
        {
            return Color.LimeGreen;
        }

        /// <summary>
        /// The folders provider is a static instance. Its ComposerDocuments value is read through
        /// GetComposerDocuments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFoldersProvider()
        {
            return ApplicationFoldersProvider.Instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetComposerDocuments(object c)
        {
            return ((ApplicationFoldersProvider)c).ComposerDocuments;
        }

        /// <summary>
        /// The path wrapper's Combine joins two strings with the directory separator. Both must be
        /// strings or the cast throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombinePath(object c, object e, object i)
        {
            return ((PathBase)c).Combine((string)e, (string)i);
        }

        /// <summary>
        /// Rounds toward positive infinity: 2.1 becomes 3 and -2.1 becomes -2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double Ceiling(double c)
        {
            return Math.Ceiling(c);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNumericSignals(object c)
        {
            return ((IMonitorControlModel)c).NumericSignals;
        }

        /// <summary>
        /// After Dispose the component's resources are released, so it should not be used again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeComponent(object c)
        {
            ((System.ComponentModel.Component)c).Dispose();
        }

        /// <summary>
        /// Assigning null is allowed by the cast and replaces the model's list reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNumericSignals(object c, object e)
        {
            ((IMonitorControlModel)c).NumericSignals = (NumericSignalList)e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetControlTop(object c)
        {
            return ((Control)c).Top;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetListViewSignals(object c)
        {
            return ((NumericSignalList)c).ListViewSignals;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetListViewColumns(object c)
        {
            return ((ListView)c).Columns;
        }

        /// <summary>
        /// Adds a header with text, a width in pixels and an alignment, and returns the new
        /// ColumnHeader.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AddColumn(object c, object e, int i, HorizontalAlignment o)
        {
            return ((ListView.ColumnHeaderCollection)c).Add((string)e, i, o);
        }

        /// <summary>
        /// Returns the newly added ListViewSubItem so its text can be updated later with
        /// SetSubItemText.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AddSubItem(object c, object e)
        {
            return ((ListViewItem.ListViewSubItemCollection)c).Add((string)e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSubItemText(object c, object e)
        {
            ((ListViewItem.ListViewSubItem)c).Text = (string)e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSubItemText(object c)
        {
            return ((ListViewItem.ListViewSubItem)c).Text;
        }

        /// <summary>
        /// Adds the whole array in one call rather than item by item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddListViewItems(object c, object e)
        {
            ((ListView.ListViewItemCollection)c).AddRange((ListViewItem[])e);
        }

        /// <summary>
        /// A FileDialog filter is made of description|pattern pairs separated by '|'. A malformed
        /// string throws ArgumentException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFileDialogFilter(object c, object e)
        {
            ((FileDialog)c).Filter = (string)e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFileDialogTitle(object c, object e)
        {
            ((FileDialog)c).Title = (string)e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFilePath(object c)
        {
            return ((IMonitorControlModel)c).FilePath;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFileDialogInitialDirectory(object c, object e)
        {
            ((FileDialog)c).InitialDirectory = (string)e;
        }

        /// <summary>
        /// Modal. For file dialogs the result is usually OK or Cancel, and the chosen name is read
        /// afterwards with GetFileDialogFileName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowCommonDialog(object c)
        {
            return ((CommonDialog)c).ShowDialog();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFileDialogFileName(object c)
        {
            return ((FileDialog)c).FileName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void LogInfo(object c, object e)
        {
            ((ICustomLogger)c).Info((string)e);
        }

        /// <summary>
        /// The first string is the message text and the second is the caption.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowMessageBox(object c, object e, MessageBoxButtons i, MessageBoxIcon o)
        {
            return MessageBox.Show((string)c, (string)e, i, o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLoggerDataSaved(object c, bool value)
        {
            ((IMonitorControlModel)c).LoggerDataSaved = value;
        }

        /// <summary>
        /// FreezeMonitor is written here only. There is no getter for it in this set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFreezeMonitor(object c, bool value)
        {
            ((IMonitorControlModel)c).FreezeMonitor = value;
        }
    }
}
