/*
 * Static forwarding helpers for the monitor control presenter. Most take their target as object,
 * cast it to the model, server, signal, style, GDI+ or WinForms type they need, and do one
 * property read, property write or call, keeping no state of their own. Some helpers hand back
 * objects that others here expect: GetComboBoxItems feeds the combo-box collection helpers,
 * LockBits feeds GetScan0, GetStride and the matching UnlockBits, and GetPerformanceMeasure can
 * feed ResetPerformanceMeasure and GetElapsedTime. A wrong argument type throws
 * InvalidCastException, and a null target fails at the member access. Each method is marked
 * NoInlining, so the JIT keeps it as its own call frame.
 */
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// <summary>
        /// Color's == compares the ARGB value together with the known-color state and name, so
        /// ColorsEqual(Color.Red, Color.FromArgb(255, 0, 0)) returns false even though both are the
        /// same red; compare ToArgb() results when only the pixel value matters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ColorsEqual(Color first, Color second)
        {
            return first == second;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetShowMeasuringPoints(object model)
        {
            return ((IMonitorControlModel)model).ShowMeasuringPoints;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShowMeasuringPoints(object model, bool value)
        {
            ((IMonitorControlModel)model).ShowMeasuringPoints = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetShowMeasuringPointValues(object model)
        {
            return ((IMonitorControlModel)model).ShowMeasuringPointValues;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShowMeasuringPointValues(object model, bool value)
        {
            ((IMonitorControlModel)model).ShowMeasuringPointValues = value;
        }

        /// <summary>
        /// Expects the object returned by GetPerformanceMeasure, which works here only if that
        /// object is a PerformanceMeasure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetPerformanceMeasure(object measure)
        {
            ((PerformanceMeasure)measure).Reset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetElapsedTime(object measure)
        {
            return ((PerformanceMeasure)measure).GetElapsedTime();
        }

        /// <summary>
        /// Casts to ParameterDTO, whereas IsBluetoothDrive, GetChannel and GetNode cast to
        /// ParameterBaseDTO, so an object that is a ParameterBaseDTO but not a ParameterDTO works
        /// with those three and throws InvalidCastException here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSourceName(object parameter)
        {
            return ((ParameterDTO)parameter).SourceName;
        }

        /// <summary>
        /// The cast accepts only a List&lt;bool&gt; or a class derived from it; any other
        /// IList&lt;bool&gt; throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetBoolListCount(object list)
        {
            return ((List<bool>)list).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsBluetoothDrive(object parameter)
        {
            return ((ParameterBaseDTO)parameter).IsBluetoothDrive;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetChannel(object parameter)
        {
            return ((ParameterBaseDTO)parameter).Channel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetNode(object parameter)
        {
            return ((ParameterBaseDTO)parameter).Node;
        }

        /// <summary>
        /// indices must be a ushort[] and data a uint[]. The three ints are passed on in order, and
        /// the server's int result comes back unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDataItems(object server, int first, int second, int third, object indices, object data)
        {
            return ((IServer)server).GetDataItems(first, second, third, (ushort[])indices, (uint[])data);
        }

        /// <summary>
        /// Hands a raw uint sample to the signal, which alone decides how it becomes a real value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double ConvertRawValueToReal(object signal, uint rawData)
        {
            return ((ISignal)signal).ConvertRawValueToReal(rawData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetUseMonitorLogger(object model)
        {
            return ((IMonitorControlModel)model).UseMonitorLogger;
        }

        /// <summary>
        /// Same Count read as GetBoolListCount, but the list must be a
        /// List&lt;MonitoringSamplesContainer&gt;.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetSamplesContainerCount(object list)
        {
            return ((List<MonitoringSamplesContainer>)list).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsDataAvailable(object container)
        {
            return ((MonitoringSamplesContainer)container).DataAvailable;
        }

        /// <summary>
        /// Returned as object, so it must be cast again (as ResetPerformanceMeasure and
        /// GetElapsedTime do) before use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPerformanceMeasure(object model)
        {
            return ((IMonitorControlModel)model).PrfMeas;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetTimeScaleLength(object model)
        {
            return ((IMonitorControlModel)model).TimeScalelength;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetModelTimeScaleLength(object model, int value)
        {
            ((IMonitorControlModel)model).TimeScalelength = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetFreeDiskSpaceAlarm(object model)
        {
            return ((IMonitorControlModel)model).FreeDiskSpaceAlarm;
        }

        /// <summary>
        /// Stop sets Enabled to false on the Windows Forms timer, so no further Tick events are
        /// raised until StartTimer is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StopTimer(object timer)
        {
            ((System.Windows.Forms.Timer)timer).Stop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetActiveSignal(object model)
        {
            return ((IMonitorControlModel)model).ActiveSignal;
        }

        /// <summary>
        /// Reads the raw Maximum. The scroll position a user can reach is lower, because the top
        /// Value is Maximum minus LargeChange plus one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetScrollBarMaximum(object scrollBar)
        {
            return ((ScrollBar)scrollBar).Maximum;
        }

        /// <summary>
        /// Setting Minimum above the current Maximum also raises Maximum to it, and Value is pulled
        /// into the new range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetScrollBarMinimum(object scrollBar, int value)
        {
            ((ScrollBar)scrollBar).Minimum = value;
        }

        /// <summary>
        /// Setting Maximum below Minimum lowers Minimum to it, and Value is clamped into the new
        /// range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetScrollBarMaximum(object scrollBar, int value)
        {
            ((ScrollBar)scrollBar).Maximum = value;
        }

        /// <summary>
        /// A negative value throws ArgumentOutOfRangeException, and the value read back is never
        /// larger than LargeChange.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetScrollBarSmallChange(object scrollBar, int value)
        {
            ((ScrollBar)scrollBar).SmallChange = value;
        }

        /// <summary>
        /// LargeChange also caps how far the thumb can go: with Minimum 0, Maximum 100 and
        /// LargeChange 10, the largest Value reachable by scrolling is 91.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetScrollBarLargeChange(object scrollBar, int value)
        {
            ((ScrollBar)scrollBar).LargeChange = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetChartBackGroundColor(object style)
        {
            return ((IMonCtrlStyle)style).ChartBackGroundColor;
        }

        /// <summary>
        /// An outline drawn with DrawRectangle spans width + 1 and height + 1 pixels, so (0, 0, 10,
        /// 10) also touches column 10 and row 10.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawRectangle(object graphics, object pen, int x, int y, int width, int height)
        {
            ((Graphics)graphics).DrawRectangle((Pen)pen, x, y, width, height);
        }

        /// <summary>
        /// After Dispose the pen can no longer be used for drawing or changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposePen(object pen)
        {
            ((Pen)pen).Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetHorizontalGridLines(object style)
        {
            return ((IMonCtrlStyle)style).HorizontalGridLines;
        }

        /// <summary>
        /// Returned as object. DrawLine and DrawRectangle cast it to Pen, while GetChartPen expects
        /// an IChartPen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHorizontalGridPen(object style)
        {
            return ((IMonCtrlStyle)style).HorizontalGridPen;
        }

        /// <summary>
        /// Unwraps an IChartPen to its Pen, which can then be passed to the drawing helpers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChartPen(object chartPen)
        {
            return ((IChartPen)chartPen).Pen;
        }

        /// <summary>
        /// Point overload. The int overload further down draws the same kind of line from separate
        /// coordinates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawLine(object graphics, object pen, Point start, Point end)
        {
            ((Graphics)graphics).DrawLine((Pen)pen, start, end);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetVerticalGridLines(object style)
        {
            return ((IMonCtrlStyle)style).VerticalGridLines;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVerticalGridPen(object style)
        {
            return ((IMonCtrlStyle)style).VerticalGridPen;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetMeasuringValueMarkColor(object style)
        {
            return ((IMonCtrlStyle)style).MeasuringValueMarkColor;
        }

        /// <summary>
        /// Read here and written by SetHScrollChart. The model holds the value between calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetHScrollChart(object model)
        {
            return ((IMonitorControlModel)model).HScrollChart;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSearchingInProgress(object model)
        {
            return ((IMonitorControlModel)model).SearchingInProgress;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHScrollChart(object model, int value)
        {
            ((IMonitorControlModel)model).HScrollChart = value;
        }

        /// <summary>
        /// Math.Abs(-2.5) returns 2.5, and a NaN input returns NaN.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double Abs(double value)
        {
            return Math.Abs(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetPenColor(object pen)
        {
            return ((Pen)pen).Color;
        }

        /// <summary>
        /// Color.Aquamarine is a known color, so ColorsEqual against an equal value built with
        /// FromArgb returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetAquamarine()
        {
            return Color.Aquamarine;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DashStyle GetPenDashStyle(object pen)
        {
            return ((Pen)pen).DashStyle;
        }

        /// <summary>
        /// Changes the pen object in place, so every holder of the same pen sees the new style;
        /// pens from the Pens class are immutable and throw ArgumentException when changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPenDashStyle(object pen, DashStyle dashStyle)
        {
            ((Pen)pen).DashStyle = dashStyle;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAlarmedSignalPen(object style)
        {
            return ((IMonCtrlStyle)style).AlarmedSignalPen;
        }

        /// <summary>
        /// Mutates the pen in place, like SetPenDashStyle, so a shared style pen changes for every
        /// later draw until its color is set back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPenColor(object pen, Color color)
        {
            ((Pen)pen).Color = color;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float GetPenWidth(object pen)
        {
            return ((Pen)pen).Width;
        }

        /// <summary>
        /// Width is in world units of the Graphics the pen draws on, which are pixels under the
        /// default page unit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPenWidth(object pen, float width)
        {
            ((Pen)pen).Width = width;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetAutoScale(object model)
        {
            return ((IMonitorControlModel)model).AutoScale;
        }

        /// <summary>
        /// Points compare by X and Y only: (3, 4) and (3, 4) are equal, and (3, 4) and (4, 3)
        /// differ.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool PointsDiffer(Point first, Point second)
        {
            return first != second;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool PointsEqual(Point first, Point second)
        {
            return first == second;
        }

        /// <summary>
        /// Fills the ellipse inscribed in the rectangle, so a square gives a circle of that width.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void FillEllipse(object graphics, object brush, Rectangle rectangle)
        {
            ((Graphics)graphics).FillEllipse((Brush)brush, rectangle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawLine(object graphics, object pen, int x1, int y1, int x2, int y2)
        {
            ((Graphics)graphics).DrawLine((Pen)pen, x1, y1, x2, y2);
        }

        /// <summary>
        /// ISignal and IArithmeticSignal are separate casts, so an object implementing only one of
        /// them works with only the matching helper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSignalValueAsString(object signal, double value)
        {
            return ((ISignal)signal).GetValueAsString(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetArithmeticSignalValueAsString(object signal, double value)
        {
            return ((IArithmeticSignal)signal).GetValueAsString(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetMeasuringValueTextColor(object style)
        {
            return ((IMonCtrlStyle)style).MeasuringValueTextColor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMeasuringValueTextFont(object style)
        {
            return ((IMonCtrlStyle)style).MeasuringValueTextFont;
        }

        /// <summary>
        /// text must be a string and font a Font. (x, y) is the top-left corner of the text layout,
        /// not the baseline.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawString(object graphics, object text, object font, object brush, float x, float y)
        {
            ((Graphics)graphics).DrawString((string)text, (Font)font, (Brush)brush, x, y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetMouseDragX(object model)
        {
            return ((IMonitorControlModel)model).MouseDragX;
        }

        /// <summary>
        /// Like DisposePen, the brush cannot be used again afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeBrush(object brush)
        {
            ((Brush)brush).Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point GetPointZoomStart(object model)
        {
            return ((IMonitorControlModel)model).PointZoomStart;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point GetPointZooming(object model)
        {
            return ((IMonitorControlModel)model).PointZooming;
        }

        /// <summary>
        /// The returned object is the BitmapData that GetScan0, GetStride and UnlockBits expect;
        /// every LockBits needs a matching UnlockBits on the same bitmap.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LockBits(object bitmap, Rectangle rectangle, ImageLockMode lockMode, PixelFormat pixelFormat)
        {
            return ((Bitmap)bitmap).LockBits(rectangle, lockMode, pixelFormat);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetDimGray()
        {
            return Color.DimGray;
        }

        /// <summary>
        /// Scan0 points at the first pixel row and is valid only until UnlockBits is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IntPtr GetScan0(object bitmapData)
        {
            return ((BitmapData)bitmapData).Scan0;
        }

        /// <summary>
        /// Stride is the byte length of one row, padded to a multiple of four: a 10-pixel-wide
        /// 24bpp row holds 30 bytes of pixels but has a stride of 32, and row y starts at Scan0 + y
        /// * Stride.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStride(object bitmapData)
        {
            return ((BitmapData)bitmapData).Stride;
        }

        /// <summary>
        /// Copies any writes back into the bitmap, as allowed by the lock mode, and releases the
        /// lock taken by LockBits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UnlockBits(object bitmap, object bitmapData)
        {
            ((Bitmap)bitmap).UnlockBits((BitmapData)bitmapData);
        }

        /// <summary>
        /// Draws the image with its top-left corner at location, at its physical size, so a bitmap
        /// whose resolution differs from the device's is scaled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DrawImage(object graphics, object image, Point location)
        {
            ((Graphics)graphics).DrawImage((Image)image, location);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCursorPen1(object style)
        {
            return ((IMonCtrlStyle)style).CursorPen1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCursorPen2(object style)
        {
            return ((IMonCtrlStyle)style).CursorPen2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTriggerPen(object style)
        {
            return ((IMonCtrlStyle)style).TriggerPen;
        }

        /// <summary>
        /// The Windows Forms timer rejects an interval below 1 millisecond with
        /// ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTimerInterval(object timer, int interval)
        {
            ((System.Windows.Forms.Timer)timer).Interval = interval;
        }

        /// <summary>
        /// Tick events run on the UI thread's message loop, so a busy UI thread delays them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StartTimer(object timer)
        {
            ((System.Windows.Forms.Timer)timer).Start();
        }

        /// <summary>
        /// Stored on the model, where GetMouseDragX reads it back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMouseDragX(object model, double value)
        {
            ((IMonitorControlModel)model).MouseDragX = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetOldHeight(object model)
        {
            return ((IMonitorControlModel)model).OldHeight;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOldHeight(object model, int value)
        {
            ((IMonitorControlModel)model).OldHeight = value;
        }

        /// <summary>
        /// Reports which mouse button raised the event, or MouseButtons.None when no button is
        /// involved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MouseButtons GetMouseButton(object args)
        {
            return ((MouseEventArgs)args).Button;
        }

        /// <summary>
        /// Location is in client coordinates of the control that raised the event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point GetMouseLocation(object args)
        {
            return ((MouseEventArgs)args).Location;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMovePositionX(object model, double value)
        {
            ((IMonitorControlModel)model).MovePositionX = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMovePositionY(object model, double value)
        {
            ((IMonitorControlModel)model).MovePositionY = value;
        }

        /// <summary>
        /// control must be a Control and cursor a Cursor, such as the one returned by
        /// GetArrowCursor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCursor(object control, object cursor)
        {
            ((Control)control).Cursor = (Cursor)cursor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point GetPointMovingStart(object model)
        {
            return ((IMonitorControlModel)model).PointMovingStart;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetMovePositionX(object model)
        {
            return ((IMonitorControlModel)model).MovePositionX;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point GetPointMovingEnd(object model)
        {
            return ((IMonitorControlModel)model).PointMovingEnd;
        }

        /// <summary>
        /// Returns the effective LargeChange, which is capped at Maximum - Minimum + 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetScrollBarLargeChange(object scrollBar)
        {
            return ((ScrollBar)scrollBar).LargeChange;
        }

        /// <summary>
        /// Returns the effective SmallChange, which is never more than LargeChange.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetScrollBarSmallChange(object scrollBar)
        {
            return ((ScrollBar)scrollBar).SmallChange;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetMovePositionY(object model)
        {
            return ((IMonitorControlModel)model).MovePositionY;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point GetPointZoomEnd(object model)
        {
            return ((IMonitorControlModel)model).PointZoomEnd;
        }

        /// <summary>
        /// Returned as object, ready to pass to SetCursor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetArrowCursor()
        {
            return Cursors.Arrow;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetTimeScaleBackgroundColor(object style)
        {
            return ((IMonCtrlStyle)style).TimeScaleBackgroundColor;
        }

        /// <summary>
        /// Unlike DrawRectangle, a fill covers exactly width by height pixels, so (0, 0, 10, 10)
        /// fills columns 0 through 9.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void FillRectangle(object graphics, object brush, Rectangle rectangle)
        {
            ((Graphics)graphics).FillRectangle((Brush)brush, rectangle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTimeScaleLinePen(object style)
        {
            return ((IMonCtrlStyle)style).TimeScaleLinePen;
        }

        /// <summary>
        /// Returned as object, so it must be cast to CultureInfo or IFormatProvider before
        /// formatting with it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetInvariantCulture()
        {
            return CultureInfo.InvariantCulture;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTimeScaleFont(object style)
        {
            return ((IMonCtrlStyle)style).TimeScaleFont;
        }

        /// <summary>
        /// The returned size is in floating-point units and includes GDI+ layout padding, so it is
        /// slightly wider than the visible glyphs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static SizeF MeasureString(object graphics, object text, object font)
        {
            return ((Graphics)graphics).MeasureString((string)text, (Font)font);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetTimeScaleTextColor(object style)
        {
            return ((IMonCtrlStyle)style).TimeScaleTextColor;
        }

        /// <summary>
        /// Returns the combo box's live item collection, the object that ClearComboBoxItems,
        /// AddComboBoxItem and GetComboBoxItemCount expect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetComboBoxItems(object comboBox)
        {
            return ((ComboBox)comboBox).Items;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearComboBoxItems(object items)
        {
            ((ComboBox.ObjectCollection)items).Clear();
        }

        /// <summary>
        /// No format provider is passed, so the current culture is used: FormatString("{0}", 1.5)
        /// gives "1,5" under German settings and "1.5" under English ones. A null format throws
        /// ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatString(object format, object argument)
        {
            return string.Format((string)format, argument);
        }

        /// <summary>
        /// A placeholder past the supplied arguments, such as {2}, throws FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatString(object format, object firstArgument, object secondArgument)
        {
            return string.Format((string)format, firstArgument, secondArgument);
        }

        /// <summary>
        /// Returns the zero-based index of the new item; when the combo box is sorted, that index
        /// is its sorted position. A null item throws ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int AddComboBoxItem(object items, object item)
        {
            return ((ComboBox.ObjectCollection)items).Add(item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetComboBoxItemCount(object items)
        {
            return ((ComboBox.ObjectCollection)items).Count;
        }

        /// <summary>
        /// -1 clears the selection, and an index outside the item range throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSelectedIndex(object listControl, int index)
        {
            ((ListControl)listControl).SelectedIndex = index;
        }

        /// <summary>
        /// Null when nothing is selected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSelectedItem(object comboBox)
        {
            return ((ComboBox)comboBox).SelectedItem;
        }

        /// <summary>
        /// Reads the combo box from the view interface, so it can feed GetComboBoxItems,
        /// SetComboBoxSorted and GetSelectedItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetComboBoxSearch(object view)
        {
            return ((IMonitorControl)view).ComboBoxSearch;
        }

        /// <summary>
        /// Setting Sorted to true reorders the existing items, and items added later are inserted
        /// in sorted order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetComboBoxSorted(object comboBox, bool sorted)
        {
            ((ComboBox)comboBox).Sorted = sorted;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetYScaleBackgroundColor(object style)
        {
            return ((IMonCtrlStyle)style).YScaleBackgroundColor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetYScaleFont(object style)
        {
            return ((IMonCtrlStyle)style).YScaleFont;
        }

        /// <summary>
        /// Font.Height is the font's line spacing rounded to whole pixels.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetFontHeight(object font)
        {
            return ((Font)font).Height;
        }
    }
}
