/*
 * Static helpers that let the presenter read or write one member of an object passed in as a plain
 * object. That object may be the monitor model, the monitor control, its style, a zoom dialog, a
 * WinForms control, a path abstraction, a mutex, a thread or a string list. Apart from the helper
 * that returns a fixed color, each one casts its first argument to the expected type and then does
 * a single property access, assignment, event subscription or method call. A wrong type fails with
 * InvalidCastException at the cast, and a null target fails with NullReferenceException at the
 * member access. The helpers keep no state of their own, so anything they share lives in the
 * objects the caller passes in. Reference-typed results come back as object and need a cast by the
 * caller, while numbers, flags, points and colors come back typed.
 */
using Core.Lib.BaseClass;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Abstractions;
using System.Threading;
using System.Windows.Forms;


namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        #region Accessor helpers

        /// <summary>
        /// Returns the name as object, so the caller casts it back to string; it is read from the
        /// same property that SetNameOfFileToRead writes.
        /// </summary>
        internal static object GetNameOfFileToRead(object model)
        {
            return ((IMonitorControlModel)model).NameOfFileToRead;
        }

        /// <summary>
        /// Unlike the reference setters below, the value arrives typed as DateTime, so no cast can
        /// fail here; only the model cast can.
        /// </summary>
        internal static void SetStartTime(object model, DateTime value)
        {
            ((IMonitorControlModel)model).StartTime = value;
        }

        internal static void SetTriggerTimeInSeconds(object model, double value)
        {
            ((IMonitorControlModel)model).TriggerTimeInSeconds = value;
        }

        /// <summary>
        /// The exception parameter is cast before assignment: null passes the cast and clears
        /// ReadingException, while any non-Exception object throws InvalidCastException and leaves
        /// the model unchanged.
        /// </summary>
        internal static void SetReadingException(object model, object exception)
        {
            ((IMonitorControlModel)model).ReadingException = (Exception)exception;
        }

        /// <summary>
        /// ActiveSignal is stored exactly as given; nothing here checks it against the number of
        /// signals.
        /// </summary>
        internal static void SetActiveSignal(object model, int value)
        {
            ((IMonitorControlModel)model).ActiveSignal = value;
        }

        /// <summary>
        /// Writes the property spelled MonVersion_ on the model interface, with its trailing
        /// underscore.
        /// </summary>
        internal static void SetMonVersion(object model, ComposerVersion value)
        {
            ((IMonitorControlModel)model).MonVersion_ = value;
        }

        /// <summary>
        /// A null file name passes the string cast and is stored as null; a non-string object
        /// throws before anything is written.
        /// </summary>
        internal static void SetNameOfFileToRead(object model, object fileName)
        {
            ((IMonitorControlModel)model).NameOfFileToRead = (string)fileName;
        }

        /// <summary>
        /// Returns the model's error value as an int with no boxing, unlike the exception getters,
        /// which return object.
        /// </summary>
        internal static int GetFileReadingError(object model)
        {
            return ((IMonitorControlModel)model).FileReadingError;
        }

        internal static object GetReadingException(object model)
        {
            return ((IMonitorControlModel)model).ReadingException;
        }

        /// <summary>
        /// Pairs with GetModelXAxisLength; both go through the XAxisLength property of the model.
        /// </summary>
        internal static void SetModelXAxisLength(object model, int value)
        {
            ((IMonitorControlModel)model).XAxisLength = value;
        }

        internal static int GetModelXAxisLength(object model)
        {
            return ((IMonitorControlModel)model).XAxisLength;
        }

        /// <summary>
        /// Takes the style object, not the model; the value returned by GetModelMonCtrlStyle is the
        /// kind of object to pass here.
        /// </summary>
        internal static void SetTimeScaleLength(object style, int value)
        {
            ((IMonCtrlStyle)style).TimeScaleLength = value;
        }

        /// <summary>
        /// The returned object is meant for the Control helpers below, such as GetControlText and
        /// SetControlText, which cast it to Control.
        /// </summary>
        internal static object GetTextBoxScaleX(object monitorControl)
        {
            return ((IMonitorControl)monitorControl).TextBoxScaleX;
        }

        /// <summary>
        /// Works on any Control; the text goes through a string cast, so null is allowed and other
        /// types throw.
        /// </summary>
        internal static void SetControlText(object control, object text)
        {
            ((Control)control).Text = (string)text;
        }

        /// <summary>
        /// ScrollBar.Value throws ArgumentOutOfRangeException when value lies outside Minimum to
        /// Maximum, so a caller must clamp first; with Minimum 0 and Maximum 100, passing 120
        /// throws.
        /// </summary>
        internal static void SetScrollBarValue(object scrollBar, int value)
        {
            ((ScrollBar)scrollBar).Value = value;
        }

        /// <summary>
        /// Sets only the horizontal factor on the zoom dialog; SetZoomFactorY below sets the
        /// vertical one separately.
        /// </summary>
        internal static void SetZoomFactorX(object dialog, double value)
        {
            ((IDialogZoom)dialog).ZoomFactorX = value;
        }

        internal static void SetZoomFactorY(object dialog, double value)
        {
            ((IDialogZoom)dialog).ZoomFactorY = value;
        }

        /// <summary>
        /// NumberOfMeasurements is stored as given, with no range check here.
        /// </summary>
        internal static void SetNumberOfMeasurements(object model, int value)
        {
            ((IMonitorControlModel)model).NumberOfMeasurements = value;
        }

        /// <summary>
        /// The cast needs an actual List&lt;string&gt;; any other collection type, even one holding
        /// strings, throws InvalidCastException.
        /// </summary>
        internal static void ClearStringList(object list)
        {
            ((List<string>)list).Clear();
        }

        internal static object GetNameOfFileToConvert(object model)
        {
            return ((IMonitorControlModel)model).NameOfFileToConvert;
        }

        internal static object GetNameOfConvertedFile(object model)
        {
            return ((IMonitorControlModel)model).NameOfConvertedFile;
        }

        internal static void SetFileConvertingException(object model, object exception)
        {
            ((IMonitorControlModel)model).FileConvertingException = (Exception)exception;
        }

        /// <summary>
        /// Resolves the name through the System.IO.Abstractions path object instead of
        /// System.IO.Path, so the result depends on the file system behind that object.
        /// </summary>
        internal static object GetFullPath(object path, object fileName)
        {
            return ((PathBase)path).GetFullPath((string)fileName);
        }

        /// <summary>
        /// Same cast rules as the other name setters: null is stored, a non-string throws.
        /// </summary>
        internal static void SetNameOfFileToConvert(object model, object fileName)
        {
            ((IMonitorControlModel)model).NameOfFileToConvert = (string)fileName;
        }

        internal static void SetNameOfConvertedFile(object model, object fileName)
        {
            ((IMonitorControlModel)model).NameOfConvertedFile = (string)fileName;
        }

        /// <summary>
        /// Returns the stored conversion exception, or null if none was set, as object.
        /// </summary>
        internal static object GetFileConvertingException(object model)
        {
            return ((IMonitorControlModel)model).FileConvertingException;
        }

        /// <summary>
        /// The cursor positions are kept as doubles; the paired setters below write them back
        /// without range checks.
        /// </summary>
        internal static double GetCursorLeftPercent(object model)
        {
            return ((IMonitorControlModel)model).CursorLeftPercent;
        }

        /// <summary>
        /// Returns the chart control untyped; GetControlWidth can then read its width in pixels.
        /// </summary>
        internal static object GetChartCtrl(object monitorControl)
        {
            return ((IMonitorControl)monitorControl).ChartCtrl;
        }

        internal static int GetControlWidth(object control)
        {
            return ((Control)control).Width;
        }

        internal static void SetCursorLeftPercent(object model, double value)
        {
            ((IMonitorControlModel)model).CursorLeftPercent = value;
        }

        internal static double GetCursorRightPercent(object model)
        {
            return ((IMonitorControlModel)model).CursorRightPercent;
        }

        internal static void SetCursorRightPercent(object model, double value)
        {
            ((IMonitorControlModel)model).CursorRightPercent = value;
        }

        /// <summary>
        /// Returns only the last segment of the path through the abstraction, so "logs/run.mon"
        /// becomes "run.mon".
        /// </summary>
        internal static object GetFileName(object path, object fileName)
        {
            return ((PathBase)path).GetFileName((string)fileName);
        }

        internal static object GetLabelTitle(object monitorControl)
        {
            return ((IMonitorControl)monitorControl).LabelTitle;
        }

        internal static object GetControlText(object control)
        {
            return ((Control)control).Text;
        }

        /// <summary>
        /// The style object returned here is what SetTimeScaleLength expects as its first argument.
        /// </summary>
        internal static object GetModelMonCtrlStyle(object model)
        {
            return ((IMonitorControlModel)model).MonCtrlStyle;
        }

        /// <summary>
        /// The settings object must implement IMonitorSetting, or the cast throws before
        /// assignment.
        /// </summary>
        internal static void SetModelMonitorSettings(object model, object settings)
        {
            ((IMonitorControlModel)model).MonitorSettings = (IMonitorSetting)settings;
        }

        /// <summary>
        /// Reads the stop flag; SetStopDataReadingThread writes the same model property, and the
        /// two helpers add no locking around it.
        /// </summary>
        internal static bool GetStopDataReadingThread(object model)
        {
            return ((IMonitorControlModel)model).StopDataReadingThread;
        }

        /// <summary>
        /// Mutex.ReleaseMutex throws ApplicationException when the calling thread does not own the
        /// mutex, so this must run on the thread that acquired it.
        /// </summary>
        internal static void ReleaseMutex(object mutex)
        {
            ((Mutex)mutex).ReleaseMutex();
        }

        internal static void SetStopDataReadingThread(object model, bool value)
        {
            ((IMonitorControlModel)model).StopDataReadingThread = value;
        }

        internal static object GetPanCursor(object model)
        {
            return ((IMonitorControlModel)model).PanCursor;
        }

        /// <summary>
        /// The casts make the comparison use the == operator defined for Cursor instead of
        /// comparing the two object parameters as plain references.
        /// </summary>
        internal static bool CursorsEqual(object first, object second)
        {
            return (Cursor)first == (Cursor)second;
        }


        internal static void SetPanCursor(object model, object cursor)
        {
            ((IMonitorControlModel)model).PanCursor = (Cursor)cursor;
        }

        /// <summary>
        /// Pairs with SetIsInitialized further down; both go through the model's IsInitialized
        /// property.
        /// </summary>
        internal static bool GetIsInitialized(object model)
        {
            return ((IMonitorControlModel)model).IsInitialized;
        }

        /// <summary>
        /// Samples must be a MonitorSampleList instance; null is accepted by the cast and stored.
        /// </summary>
        internal static void SetSamples(object model, object samples)
        {
            ((IMonitorControlModel)model).Samples = (MonitorSampleList)samples;
        }

        internal static void SetFilePath(object model, object filePath)
        {
            ((IMonitorControlModel)model).FilePath = (string)filePath;
        }

        /// <summary>
        /// Point is a struct, so a point returned by the getters is a separate value; changing it
        /// has no effect on the model until it is written back through a setter.
        /// </summary>
        internal static void SetPointNoZooming(object model, Point value)
        {
            ((IMonitorControlModel)model).PointNoZooming = value;
        }

        internal static Point GetPointNoZooming(object model)
        {
            return ((IMonitorControlModel)model).PointNoZooming;
        }

        /// <summary>
        /// The zoom points are written one per helper (start, current, end), so a caller sets each
        /// one separately.
        /// </summary>
        internal static void SetPointZoomStart(object model, Point value)
        {
            ((IMonitorControlModel)model).PointZoomStart = value;
        }

        internal static void SetPointZooming(object model, Point value)
        {
            ((IMonitorControlModel)model).PointZooming = value;
        }

        internal static void SetPointZoomEnd(object model, Point value)
        {
            ((IMonitorControlModel)model).PointZoomEnd = value;
        }

        internal static void SetPointNoMoving(object model, Point value)
        {
            ((IMonitorControlModel)model).PointNoMoving = value;
        }

        internal static Point GetPointNoMoving(object model)
        {
            return ((IMonitorControlModel)model).PointNoMoving;
        }

        /// <summary>
        /// The move points follow the same pattern as the zoom points: start and end are written by
        /// separate helpers.
        /// </summary>
        internal static void SetPointMovingStart(object model, Point value)
        {
            ((IMonitorControlModel)model).PointMovingStart = value;
        }

        internal static void SetPointMovingEnd(object model, Point value)
        {
            ((IMonitorControlModel)model).PointMovingEnd = value;
        }

        /// <summary>
        /// Passes the style flag and the on/off value straight to the SetStyle member of the
        /// monitor control interface.
        /// </summary>
        internal static void SetControlStyle(object monitorControl, ControlStyles style, bool value)
        {
            ((IMonitorControl)monitorControl).SetStyle(style, value);
        }

        internal static void SetPictureBoxBorderStyle(object pictureBox, BorderStyle borderStyle)
        {
            ((PictureBox)pictureBox).BorderStyle = borderStyle;
        }

        internal static object GetHorzScale(object monitorControl)
        {
            return ((IMonitorControl)monitorControl).HorzScale;
        }

        internal static object GetVertScaleLeft(object monitorControl)
        {
            return ((IMonitorControl)monitorControl).VertScaleLeft;
        }

        internal static object GetVertScaleRight(object monitorControl)
        {
            return ((IMonitorControl)monitorControl).VertScaleRight;
        }

        internal static object GetVScrollBar(object monitorControl)
        {
            return ((IMonitorControl)monitorControl).VScrollBar;
        }

        /// <summary>
        /// The array cast needs a real CheckBox[]; an object[] that happens to hold check boxes
        /// still throws InvalidCastException.
        /// </summary>
        internal static void SetCheckBoxShowSignal(object model, object checkBoxes)
        {
            ((IMonitorControlModel)model).CheckBoxShowSignal = (CheckBox[])checkBoxes;
        }

        internal static void SetCheckBoxScaleValue(object model, object checkBoxes)
        {
            ((IMonitorControlModel)model).CheckBoxScaleValue = (CheckBox[])checkBoxes;
        }

        /// <summary>
        /// Each label setter stores the whole Label[] in one assignment; the cast rules are the
        /// same as for the check-box arrays.
        /// </summary>
        internal static void SetLabelY1(object model, object labels)
        {
            ((IMonitorControlModel)model).LabelY1 = (Label[])labels;
        }

        internal static void SetLabelY2(object model, object labels)
        {
            ((IMonitorControlModel)model).LabelY2 = (Label[])labels;
        }

        internal static void SetLabelY2Y1(object model, object labels)
        {
            ((IMonitorControlModel)model).LabelY2Y1 = (Label[])labels;
        }

        internal static void SetLabelX2X1(object model, object labels)
        {
            ((IMonitorControlModel)model).LabelX2X1 = (Label[])labels;
        }

        internal static void SetLabelMin(object model, object labels)
        {
            ((IMonitorControlModel)model).LabelMin = (Label[])labels;
        }

        internal static void SetLabelMax(object model, object labels)
        {
            ((IMonitorControlModel)model).LabelMax = (Label[])labels;
        }

        internal static void SetLabelAvg(object model, object labels)
        {
            ((IMonitorControlModel)model).LabelAvg = (Label[])labels;
        }

        /// <summary>
        /// The min/max setters take double[] arrays; a float[] or a boxed list fails the cast.
        /// </summary>
        internal static void SetModelActualMin(object model, object values)
        {
            ((IMonitorControlModel)model).ActualMin = (double[])values;
        }

        internal static void SetModelActualMax(object model, object values)
        {
            ((IMonitorControlModel)model).ActualMax = (double[])values;
        }

        internal static void SetSignalMin(object model, object values)
        {
            ((IMonitorControlModel)model).SignalMin = (double[])values;
        }

        internal static void SetSignalMax(object model, object values)
        {
            ((IMonitorControlModel)model).SignalMax = (double[])values;
        }

        /// <summary>
        /// Sets Control.Name only; the visible text is set separately through SetControlText.
        /// </summary>
        internal static void SetControlName(object control, object name)
        {
            ((Control)control).Name = (string)name;
        }

        internal static void SetControlTop(object control, int top)
        {
            ((Control)control).Top = top;
        }

        internal static void SetControlHeight(object control, int height)
        {
            ((Control)control).Height = height;
        }

        internal static void SetControlWidth(object control, int width)
        {
            ((Control)control).Width = width;
        }

        internal static object GetListViewLegend(object monitorControl)
        {
            return ((IMonitorControl)monitorControl).ListViewLegend;
        }

        /// <summary>
        /// Setting Parent adds the control to that parent's Controls collection, and a null parent
        /// detaches it.
        /// </summary>
        internal static void SetControlParent(object control, object parent)
        {
            ((Control)control).Parent = (Control)parent;
        }

        /// <summary>
        /// Subscribes with +=, so calling this twice with the same handler makes it run twice on
        /// each change; the handler must be an EventHandler delegate.
        /// </summary>
        internal static void AddCheckedChangedHandler(object checkBox, object handler)
        {
            ((CheckBox)checkBox).CheckedChanged += (EventHandler)handler;
        }

        internal static void SetControlEnabled(object control, bool enabled)
        {
            ((Control)control).Enabled = enabled;
        }

        /// <summary>
        /// Returns the stored label array as object; a caller casts it back to Label[] before
        /// indexing.
        /// </summary>
        internal static object GetLabelY1(object model)
        {
            return ((IMonitorControlModel)model).LabelY1;
        }

        internal static void SetLabelTextAlign(object label, ContentAlignment alignment)
        {
            ((Label)label).TextAlign = alignment;
        }

        /// <summary>
        /// Like the check-box helper, this only adds a subscription and never removes one, and the
        /// handler must be a MouseEventHandler.
        /// </summary>
        internal static void AddMouseClickHandler(object control, object handler)
        {
            ((Control)control).MouseClick += (MouseEventHandler)handler;
        }

        internal static object GetLabelY2(object model)
        {
            return ((IMonitorControlModel)model).LabelY2;
        }

        internal static object GetLabelY2Y1(object model)
        {
            return ((IMonitorControlModel)model).LabelY2Y1;
        }

        internal static object GetLabelX2X1(object model)
        {
            return ((IMonitorControlModel)model).LabelX2X1;
        }

        internal static object GetLabelMin(object model)
        {
            return ((IMonitorControlModel)model).LabelMin;
        }

        internal static object GetLabelMax(object model)
        {
            return ((IMonitorControlModel)model).LabelMax;
        }

        internal static object GetLabelAvg(object model)
        {
            return ((IMonitorControlModel)model).LabelAvg;
        }

        /// <summary>
        /// The min/max getters mirror the setters above and return the stored arrays untyped.
        /// </summary>
        internal static object GetModelActualMin(object model)
        {
            return ((IMonitorControlModel)model).ActualMin;
        }

        internal static object GetModelActualMax(object model)
        {
            return ((IMonitorControlModel)model).ActualMax;
        }

        internal static object GetSignalMin(object model)
        {
            return ((IMonitorControlModel)model).SignalMin;
        }

        internal static object GetSignalMax(object model)
        {
            return ((IMonitorControlModel)model).SignalMax;
        }

        internal static object GetCheckBoxSignalVisible(object monitorControl)
        {
            return ((IMonitorControl)monitorControl).CheckBoxSignalVisible;
        }

        internal static object GetMessageLabel(object model)
        {
            return ((IMonitorControlModel)model).MessageLabel;
        }

        /// <summary>
        /// The one helper with no argument and no cast; it returns the system white color.
        /// </summary>
        internal static Color GetWhiteColor()
        {
            return Color.White;
        }

        internal static void SetControlBackColor(object control, Color color)
        {
            ((Control)control).BackColor = color;
        }

        /// <summary>
        /// The font must be a Font instance; null passes the cast and is assigned.
        /// </summary>
        internal static void SetControlFont(object control, object font)
        {
            ((Control)control).Font = (Font)font;
        }

        /// <summary>
        /// Control.Hide sets Visible to false on the control.
        /// </summary>
        internal static void HideControl(object control)
        {
            ((Control)control).Hide();
        }

        /// <summary>
        /// Setting Thread.Priority on a thread that has already finished throws
        /// ThreadStateException.
        /// </summary>
        internal static void SetThreadPriority(object thread, ThreadPriority priority)
        {
            ((Thread)thread).Priority = priority;
        }

        /// <summary>
        /// Stores the thread on the model; nothing here starts it or sets its priority.
        /// </summary>
        internal static void SetDataReadingThread(object model, object thread)
        {
            ((IMonitorControlModel)model).DataReadingThread = (Thread)thread;
        }

        internal static object GetLabelScaleXUnit(object monitorControl)
        {
            return ((IMonitorControl)monitorControl).LabelScaleXUnit;
        }

        internal static void SetUseMonitorLogger(object model, bool value)
        {
            ((IMonitorControlModel)model).UseMonitorLogger = value;
        }

        internal static object GetToolboxAlignSignals(object monitorControl)
        {
            return ((IMonitorControl)monitorControl).ToolboxAlignSignals;
        }

        /// <summary>
        /// Sets the flag that GetIsInitialized reads.
        /// </summary>
        internal static void SetIsInitialized(object model, bool value)
        {
            ((IMonitorControlModel)model).IsInitialized = value;
        }

        /// <summary>
        /// Gives the zoom dialog the monitor control it works on; Show and Hide below act on the
        /// same dialog object.
        /// </summary>
        internal static void SetZoomMonitorCtrl(object dialog, object monitorControl)
        {
            ((IDialogZoom)dialog).MonitorCtrl = (IMonitorControl)monitorControl;
        }

        internal static void ShowZoomDialog(object dialog)
        {
            ((IDialogZoom)dialog).Show();
        }

        internal static void HideZoomDialog(object dialog)
        {
            ((IDialogZoom)dialog).Hide();
        }

        /// <summary>
        /// Returns the paint timer untyped, so a caller casts it to the timer type it expects.
        /// </summary>
        internal static object GetPaintTimer(object monitorControl)
        {
            return ((IMonitorControl)monitorControl).PaintTimer;
        }

        #endregion Accessor helpers
    }
}
