/*
 * Gives the rest of MonitorControl small static helpers that each cast loosely typed object
 * arguments to one concrete WinForms, drawing, server, data-logger or drive-parameter type. Each
 * then forwards exactly one call, property read or property write and hands the result back
 * unchanged. The helpers keep no state of their own and share none, so they can be called in any
 * order. A wrong runtime type fails at the cast with InvalidCastException. A null argument mostly
 * fails at the member access that follows.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Timers;
using System.Windows.Forms;

namespace MonCtrlLib {
    public partial class MonitorControl : UserControl {
        /// <summary>
        /// Draws only the outline of the closed polygon through the given points with the pen,
        /// while FillPolygonShape paints the interior with a brush, so an outlined and filled shape
        /// needs both calls.
        /// </summary>
        internal static void DrawPolygonShape(object o, object s, object u) { ((System.Drawing.Graphics)o).DrawPolygon((System.Drawing.Pen)s, (System.Drawing.Point[])u); }
        internal static Color GetCursorActiveHandleColor(object o) { return ((App.Charting.ChartAppearance)o).CursorActiveHandleColor; }
        internal static void FillPolygonShape(object o, object s, object u) { ((System.Drawing.Graphics)o).FillPolygon((System.Drawing.Brush)s, (System.Drawing.Point[])u); }
        internal static Color GetCursorHandleColor(object o) { return ((App.Charting.ChartAppearance)o).CursorHandleColor; }
        /// <summary>
        /// Setting Capture to true makes the control keep receiving mouse messages even after the
        /// pointer leaves its bounds, which a drag needs; false releases it.
        /// </summary>
        internal static void SetControlCapture(object o, bool s) { ((Control)o).Capture = s; }
        /// <summary>
        /// Control.MousePosition is in screen coordinates; pass it through ConvertToClientPoint
        /// before comparing it with positions inside this control.
        /// </summary>
        internal static Point GetMousePosition() { return Control.MousePosition; }
        internal static Point ConvertToClientPoint(object o, Point s) { return ((Control)o).PointToClient(s); }
        /// <summary>
        /// Math.Abs throws OverflowException for int.MinValue, because its positive counterpart
        /// does not fit in an int.
        /// </summary>
        internal static int GetAbsoluteValue(int o) { return System.Math.Abs(o); }
        internal static object GetNoMoveHorizCursor() { return Cursors.NoMoveHoriz; }
        internal static object GetDefaultCursor() { return Cursors.Default; }
        internal static void SetLabelBorderStyle(object o, BorderStyle s) { ((Label)o).BorderStyle = s; }
        internal static bool IsControlEnabled(object o) { return ((Control)o).Enabled; }
        internal static void InvokeRefresh(object o) { ((App.SignalDialogs.SignalConfigDialog)o).RefreshSignals(); }
        internal static DialogResult ShowFormDialog(object o) { return ((Form)o).ShowDialog(); }
        /// <summary>
        /// The format text may use only {0} and {1}; for example "{0} of {1}" with 3 and 5 gives "3
        /// of 5", while a {2} item throws FormatException.
        /// </summary>
        internal static object FormatTextTriple(object o, object s, object u) { return string.Format((string)o, s, u); }
        /// <summary>
        /// The cast requires an actual string array, so a List&lt;string&gt; passed here fails with
        /// InvalidCastException before the server is reached; the bool comes straight from
        /// IServer.StopMonitoring.
        /// </summary>
        internal static bool RequestStopMonitoring(object o, object s) { return ((Core.Lib.Interface.IServer)o).StopMonitoring((string[])s); }
        internal static void ResumeServerPolling(object o) { ((Core.Lib.Interface.IServer)o).ResumePollingItems(); }
        /// <summary>
        /// Cursor.Position is read and written in screen coordinates, the same space as
        /// GetMousePosition.
        /// </summary>
        internal static Point GetCursorPosition() { return Cursor.Position; }
        internal static object GetWaitCursor() { return Cursors.WaitCursor; }
        internal static void SetCursorPosition(Point o) { Cursor.Position = o; }
        internal static void InvokeZoomDialog(object o) { ((DialogZoom)o).UpdateMonitorValues(); }
        internal static object GetDriveEntryValue(object o) { return ((App.Drives.Parameters.DriveParameterView)o).GetAppParameter(); }
        internal static DialogResult ShowMessage(object o) { return MessageBox.Show((string)o); }
        internal static void StopServerPolling(object o) { ((Core.Lib.Interface.IServer)o).StopPollingItems(); }
        internal static uint GetParameterArea(object o) { return ((AppParameterDTO)o).Area; }
        internal static uint GetParameterOffset(object o) { return ((AppParameterDTO)o).Offset; }
        internal static object GetParameterOpcAddress(object o) { return ((AppParameterDTO)o).OpcAddress; }
        internal static bool ClearServerMonitoring(object o) { return ((Core.Lib.Interface.IServer)o).ClearItemsFromMonitoring(); }
        /// <summary>
        /// IndexOf returns -1 when the character is absent. For "a:b" and ':' it gives 1, and
        /// SubstringFrom with 2 yields "b", but passing -1 on unchanged makes Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static int FindCharIndex(object o, char s) { return ((string)o).IndexOf(s); }
        internal static object SubstringFrom(object o, int s) { return ((string)o).Substring(s); }
        /// <summary>
        /// Both count helpers need the exact generic list type; any other collection fails the
        /// cast.
        /// </summary>
        internal static int CountLoggerSignals(object o) { return ((System.Collections.Generic.List<DataLoggerSignal>)o).Count; }
        /// <summary>
        /// Returns the enabled flag of the document cache settings, whatever the helper name
        /// suggests.
        /// </summary>
        internal static bool IsStatusReady(object o) { return ((DocumentCache.DocumentCacheSettings)o).GetEnabled(); }
        internal static int CountUintItems(object o) { return ((System.Collections.Generic.List<uint>)o).Count; }
        internal static void SetLoggerTimeLevel(object o, uint s) { ((DataloggerConfiguration)o).timelevel = s; }
        internal static void SetLoggerMultiplier(object o, ushort s) { ((DataloggerConfiguration)o).multiplier = s; }
        internal static void SetLoggerMode(object o, ushort s) { ((DataloggerConfiguration)o).mode = s; }
        /// <summary>
        /// Passes the ushort and the command to the data logger and returns its int result
        /// unchanged.
        /// </summary>
        internal static int WriteLoggerCommand(object o, ushort s, DataloggerCommand u) { return ((DataLogger)o).WriteDataLoggerCommand(s, u); }
        internal static bool RegisterMonitoredItems(object o, object s) { return ((Core.Lib.Interface.IServer)o).AddItemsToMonitoring((string[])s); }
        /// <summary>
        /// The != uses an operator defined by DriveParameterView if one exists; otherwise it
        /// compares references, so two distinct views with equal content still count as different.
        /// </summary>
        internal static bool IsDriveEntryDifferent(object o, object s) { return (App.Drives.Parameters.DriveParameterView)o != (App.Drives.Parameters.DriveParameterView)s; }
        internal static void SetDriveMask(object o, uint s) { ((App.Drives.Parameters.DriveParameterView)o).Mask = s; }
        /// <summary>
        /// Takes a ChartAppearance.PenStyle value as object, so a boxed value of any other type
        /// fails the unboxing cast.
        /// </summary>
        internal static void ApplyDriveRouting(object o, object s) { ((App.Drives.Parameters.DriveParameterView)o).SetParameterState((App.Charting.ChartAppearance.PenStyle)s); }
        internal static void ApplyMonitorStyle(object o, object s) { ((PropertyInspector.InspectorForm)o).ShowItem((App.Charting.ChartAppearance)s); }
        internal static void AssignHostMonitor(object o, object s) { ((PropertyInspector.InspectorForm)o).MonitorControl = (MonitorControl)s; }
        internal static int GetDriveNode2(object o) { return ((App.Drives.Parameters.DriveParameterView)o).DriveNode; }
        /// <summary>
        /// The two ints are forwarded in order to IsUserAuthenticated, and its bool is returned as
        /// is.
        /// </summary>
        internal static bool CheckUserAuthentication(object o, int s, int u) { return ((Core.Lib.Interface.IAuthenticatedServer)o).IsUserAuthenticated(s, u); }
        internal static void AssignHolderMonitor(object o, object s) { ((ExportModels.ExportSession)o).MonitorControl = (MonitorControl)s; }
        internal static object TrimText(object o) { return ((string)o).Trim(); }
        /// <summary>
        /// SelectedIndex is -1 when nothing is selected, so callers must check before using it as
        /// an index.
        /// </summary>
        internal static int GetSelectedListIndex(object o) { return ((ListControl)o).SelectedIndex; }
        internal static Color GetWhiteSmokeColor() { return Color.WhiteSmoke; }
        internal static object GetZoomDialogValue(object o) { return ((DialogZoom)o).GetZoomPercentBox(); }
        internal static Color GetLimeGreenColor() { return Color.LimeGreen; }
        internal static object GetFoldersProviderInstance() { return ApplicationFoldersProvider.Instance; }
        internal static object GetComposerDocuments(object o) { return ((ApplicationFoldersProvider)o).ComposerDocuments; }
        /// <summary>
        /// Path.Combine joins with the platform separator, so "logs" and "run.csv" give
        /// "logs\run.csv" on Windows; if the second part is rooted, the first part is dropped.
        /// </summary>
        internal static object CombinePaths(object o, object s) { return Path.Combine((string)o, (string)s); }
        /// <summary>
        /// Rounds toward positive infinity: 2.1 gives 3 and -2.1 gives -2.
        /// </summary>
        internal static double GetCeilingValue(double o) { return Math.Ceiling(o); }
        internal static void DisposeComponent(object o) { ((Component)o).Dispose(); }
        internal static int GetControlTop(object o) { return ((Control)o).Top; }
        internal static object GetListViewSignals(object o) { return ((NumericSignalList)o).ListViewSignals; }
        internal static object GetListViewColumns(object o) { return ((ListView)o).Columns; }
        /// <summary>
        /// Adds a column with the given text, pixel width and alignment and returns the new
        /// ColumnHeader.
        /// </summary>
        internal static object AddColumnHeader(object o, object s, int u, HorizontalAlignment v) { return ((ListView.ColumnHeaderCollection)o).Add((string)s, u, v); }
        internal static object AddSubItemText(object o, object s) { return ((ListViewItem.ListViewSubItemCollection)o).Add((string)s); }
        internal static void SetSubItemText(object o, object s) { ((ListViewItem.ListViewSubItem)o).Text = (string)s; }
        internal static object GetSubItemText(object o) { return ((ListViewItem.ListViewSubItem)o).Text; }
        internal static void AddListViewItems(object o, object s) { ((ListView.ListViewItemCollection)o).AddRange((ListViewItem[])s); }
        internal static void SetFileDialogFilter(object o, object s) { ((FileDialog)o).Filter = (string)s; }
        internal static void SetFileDialogTitle(object o, object s) { ((FileDialog)o).Title = (string)s; }
        /// <summary>
        /// Unlike the folder helpers beside it, this one forwards to GetLoggerPath of this class
        /// rather than to ApplicationFoldersProvider.
        /// </summary>
        internal static object GetApplicationFolder() => GetLoggerPath();
        internal static void SetFileDialogDirectory(object o, object s) { ((FileDialog)o).InitialDirectory = (string)s; }
        /// <summary>
        /// Blocks until the dialog closes; GetSelectedFileName is meaningful only after this
        /// returns OK.
        /// </summary>
        internal static DialogResult ShowCommonDialog(object o) { return ((CommonDialog)o).ShowDialog(); }
        internal static object GetSelectedFileName(object o) { return ((FileDialog)o).FileName; }
        internal static void SetDragEffect(object o, DragDropEffects s) { ((DragEventArgs)o).Effect = s; }
        internal static object GetDragData(object o) { return ((DragEventArgs)o).Data; }
        internal static bool HasDataOfFormat(object o, object s) { return ((IDataObject)o).GetDataPresent((string)s); }
        /// <summary>
        /// With autoConvert set to false, only data stored natively in that format counts; the
        /// one-argument overload above also accepts data that can be converted to it.
        /// </summary>
        internal static bool HasDataOfFormatAutoConvert(object o, object s, bool u) { return ((IDataObject)o).GetDataPresent((string)s, u); }
        internal static object GetDataOfFormat(object o, object s) { return ((IDataObject)o).GetData((string)s); }
        internal static void ClearListViewItems(object o) { ((ListView.ListViewItemCollection)o).Clear(); }
        internal static int CountColumnHeaders(object o) { return ((ListView.ColumnHeaderCollection)o).Count; }
        internal static object FormatTextPair(object o, object s) { return string.Format((string)o, s); }
        /// <summary>
        /// Takes client coordinates of the list view and returns null when no item lies under that
        /// point.
        /// </summary>
        internal static object GetListViewItemAt(object o, int s, int u) { return ((ListView)o).GetItemAt(s, u); }
        internal static int CountSubItems(object o) { return ((ListViewItem.ListViewSubItemCollection)o).Count; }
        internal static int GetMouseX(object o) { return ((MouseEventArgs)o).X; }
        internal static int GetMouseY(object o) { return ((MouseEventArgs)o).Y; }
        /// <summary>
        /// Form.Location is honoured when the form is shown only if StartPosition is Manual, so set
        /// it before SetFormLocation and ShowFormDialog.
        /// </summary>
        internal static void SetFormStartPosition(object o, FormStartPosition s) { ((Form)o).StartPosition = s; }
        /// <summary>
        /// Converts a point inside the control to screen coordinates, the space Form.Location uses
        /// for a top-level form.
        /// </summary>
        internal static Point ConvertToScreenPoint(object o, Point s) { return ((Control)o).PointToScreen(s); }
        internal static void SetFormLocation(object o, Point s) { ((Form)o).Location = s; }
        internal static object GetMenuItems(object o) { return ((Menu)o).MenuItems; }
        internal static object AddMenuItemWithHandler(object o, object s, object u) { return ((Menu.MenuItemCollection)o).Add((string)s, (EventHandler)u); }
        internal static ModeValues.FormatKind GetSignalSelection(object o) { return ((App.Drives.Parameters.DriveParameterView)o).GetFormatKind(); }
        /// <summary>
        /// The indexer throws ArgumentOutOfRangeException when the index is outside the menu's item
        /// count.
        /// </summary>
        internal static object GetMenuItemAt(object o, int s) { return ((Menu.MenuItemCollection)o)[s]; }
        internal static void SetMenuItemChecked(object o, bool s) { ((MenuItem)o).Checked = s; }
        /// <summary>
        /// The point is relative to the given control, not to the screen.
        /// </summary>
        internal static void ShowContextMenu(object o, object s, Point u) { ((ContextMenu)o).Show((Control)s, u); }
        internal static void SetDriveSelection(object o, ModeValues.FormatKind s) { ((App.Drives.Parameters.DriveParameterView)o).SetFormatKind(s); }
        internal static object GetLegendTextFont(object o) { return ((App.Charting.ChartAppearance)o).LegendTextFont; }
        /// <summary>
        /// The sub-item helpers below read DrawListViewSubItemEventArgs, which owner-drawn list
        /// views raise once for each cell; Bounds is the cell rectangle to paint.
        /// </summary>
        internal static Rectangle GetSubItemBounds2(object o) { return ((DrawListViewSubItemEventArgs)o).Bounds; }
        internal static object GetSubItemHeader(object o) { return ((DrawListViewSubItemEventArgs)o).Header; }
        internal static int GetColumnHeaderIndex(object o) { return ((ColumnHeader)o).Index; }
        /// <summary>
        /// Sets horizontal alignment of text drawn with this StringFormat within its layout
        /// rectangle.
        /// </summary>
        internal static void SetStringAlignment(object o, StringAlignment s) { ((StringFormat)o).Alignment = s; }
        /// <summary>
        /// ColumnIndex and ItemIndex locate the cell being drawn, which lets a handler style cells
        /// by column.
        /// </summary>
        internal static int GetSubItemColumnIndex(object o) { return ((DrawListViewSubItemEventArgs)o).ColumnIndex; }
        internal static object GetDrawGraphics(object o) { return ((DrawListViewSubItemEventArgs)o).Graphics; }
        internal static int GetSubItemItemIndex(object o) { return ((DrawListViewSubItemEventArgs)o).ItemIndex; }
        internal static Color GetLegendBackgroundColor(object o) { return ((App.Charting.ChartAppearance)o).LegendBackGroundColor; }
        internal static object GetDrawSubItem(object o) { return ((DrawListViewSubItemEventArgs)o).SubItem; }
        internal static Color GetLegendTextColor(object o) { return ((App.Charting.ChartAppearance)o).LegendTextColor; }
        /// <summary>
        /// Changes only this sub-item's text colour; how it shows depends on the list view's
        /// UseItemStyleForSubItems setting.
        /// </summary>
        internal static void SetSubItemForeColor(object o, Color s) { ((ListViewItem.ListViewSubItem)o).ForeColor = s; }
    }
}
