/*
 * Wraps single WinForms, drawing, file and drive-parameter operations as static helpers on
 * MonitorControl that take their target as a plain object and cast it to the needed type. Each
 * helper then does one property read, property write, method call or event subscription. The
 * receiver comes first and any value second. A receiver of the wrong type raises
 * InvalidCastException, and a null receiver raises NullReferenceException once its member is
 * touched. Some helpers chain: drive to parameter source to view model to parameter to type, or
 * CreateTextFile feeding the writer helpers. NoInlining keeps each static helper out of its
 * callers' JIT-compiled code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using App.Drives.Parameters;
using MonCtrlLib.Properties;
using Core.Lib.BaseClass;
using Core.Lib.CustomFile;
using Core.Lib.Enumeration;
using Core.Lib.Interface;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl
    {
        /// <summary>
        /// The name is read through MemberInfo, so o may be any reflection member, such as a Type,
        /// PropertyInfo or FieldInfo, and the result comes back typed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMemberName(object o)
        {
            return ((MemberInfo)o).Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDrawGraphics2(object o)
        {
            // This Graphics belongs to the draw event and is valid only while the handler runs;
            // unlike the one from CreateControlGraphics, the handler does not own it and should
            // not pass it to DisposeGraphics.
            return ((DrawItemEventArgs)o).Graphics;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Rectangle GetDrawBounds(object o)
        {
            return ((DrawItemEventArgs)o).Bounds;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDrawIndex(object o)
        {
            // Index is -1 when there is no item to draw, for example the edit area of a ComboBox
            // with nothing selected; passing -1 straight to GetItemAt2 would throw
            // ArgumentOutOfRangeException.
            return ((DrawItemEventArgs)o).Index;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetItemAt2(object o, int s)
        {
            // The indexer accepts 0 to Count - 1 only, so with three items an index of 3 or -1
            // throws ArgumentOutOfRangeException.
            return ((ComboBox.ObjectCollection)o)[s];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color ColorFromName(object o)
        {
            // Color.FromName does not throw on an unknown name; it yields a Color whose ARGB value
            // is 0, which draws as fully transparent black.
            return Color.FromName((string)o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSelectedItem2(object o)
        {
            // SelectedItem is null when no item is selected, so anything casting the result must
            // allow for null.
            return ((ComboBox)o).SelectedItem;
        }

        /// <summary>
        /// Each call creates a new Graphics that the caller owns and must release, here through
        /// DisposeGraphics; anything drawn on it is lost when the control next repaints.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateControlGraphics(object o)
        {
            return ((Control)o).CreateGraphics();
        }

        /// <summary>
        /// ClientSize excludes borders and scroll bars, so the resulting Size is larger by their
        /// thickness: with a 2-pixel border on each side, a ClientSize of 100x50 gives a Size of
        /// 104x54.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetClientSize(object o, Size s)
        {
            ((Control)o).ClientSize = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeGraphics(object o)
        {
            ((Graphics)o).Dispose();
        }

        /// <summary>
        /// Starts a chain: the source returned here goes to FetchParameterViewModel, its view model
        /// to GetViewModelParameter, and that parameter to GetParameterType.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDriveParameterSource(object o)
        {
            return ((IOpcDrive)o).GetParameterSource();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetParameterGroup(object o)
        {
            return ((ParameterDTO)o).Group;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetParameterIndex(object o)
        {
            return ((ParameterDTO)o).Index;
        }

        /// <summary>
        /// Both integers reach GetParameterViewModel unchanged and in the same order;
        /// GetParameterGroup and GetParameterIndex supply a Group and Index pair read from a
        /// ParameterDTO.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FetchParameterViewModel(object o, int s, int u)
        {
            return ((IDriveParameterSource)o).GetParameterViewModel(s, u);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetViewModelParameter(object o)
        {
            return ((ParameterViewModel)o).Parameter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DriveParameterType GetParameterType(object o)
        {
            return ((IDriveParameter)o).Type;
        }

        /// <summary>
        /// KeyCode holds the key alone with modifier flags stripped, so Ctrl+S and plain S both
        /// give Keys.S; KeyData would keep the modifiers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Keys GetPressedKey(object o)
        {
            return ((KeyEventArgs)o).KeyCode;
        }

        /// <summary>
        /// SelectionLength is 0 when the caret sits in the text with nothing highlighted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetSelectionLength(object o)
        {
            return ((TextBoxBase)o).SelectionLength;
        }

        /// <summary>
        /// Handled set to true inside a KeyPress handler stops the control from inserting the typed
        /// character; false lets it through.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetKeyPressHandled(object o, bool s)
        {
            ((KeyPressEventArgs)o).Handled = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsRadioChecked(object o)
        {
            return ((RadioButton)o).Checked;
        }

        /// <summary>
        /// File.CreateText creates the file or overwrites an existing one and returns a UTF-8
        /// StreamWriter. As a TextWriter it can go to WriteEmptyLine and WriteLogLine, and it must
        /// be disposed to flush and close the file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateTextFile(object o)
        {
            return File.CreateText((string)o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDecimalPlaces(object o)
        {
            return ((DriveParameterView)o).NumberOfDecimals;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteEmptyLine(object o)
        {
            ((TextWriter)o).WriteLine();
        }

        /// <summary>
        /// s must be a string or null; a null line writes only the line terminator, the same output
        /// as WriteEmptyLine.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteLogLine(object o, object s)
        {
            ((TextWriter)o).WriteLine((string)s);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFirstAlignment(object o, double seconds)
        {
            ((DialogAlignSignals)o).SetAlignmentPosition1(seconds);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSecondAlignment(object o, double seconds)
        {
            ((DialogAlignSignals)o).SetAlignmentPosition2(seconds);
        }

        /// <summary>
        /// Count is the number of ParameterDTO entries, 0 for an empty list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetParameterCount(object o)
        {
            return ((List<ParameterDTO>)o).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDriveParameterSourceConfig(object o)
        {
            return ((DataloggerConfiguration)o).driveParameterSource;
        }

        /// <summary>
        /// IsNaN is needed because NaN compares unequal to everything, itself included: for x = 0.0
        /// / 0.0, x == double.NaN is false while IsNaN(x) is true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNotANumber(double o)
        {
            return double.IsNaN(o);
        }

        /// <summary>
        /// postTriggerCount is a uint field, so the value is never negative.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint GetPostTriggerCount(object o)
        {
            return ((DataloggerConfiguration)o).postTriggerCount;
        }

        /// <summary>
        /// For a child control, Location is relative to its parent's client area; for a top-level
        /// Form, as read by GetFormLocation, it is in screen coordinates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point GetControlLocation(object o)
        {
            return ((Control)o).Location;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDriveName(object o)
        {
            return ((IBaseDrive)o).Name;
        }

        /// <summary>
        /// o is cast before s, so a wrong dialog type fails first; a non-string s then throws
        /// InvalidCastException before the SelectedDrive setter runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSelectedDrive(object o, object s)
        {
            ((DialogSelecetDrive)o).SelectedDrive = (string)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSelectedDrive(object o)
        {
            return ((DialogSelecetDrive)o).SelectedDrive;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point GetFormLocation(object o)
        {
            return ((Form)o).Location;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetWaitText(object o, object s)
        {
            ((DlgWait)o).WaitText = (string)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddParameter(object o, object s)
        {
            ((DriveParameterView)o).SetParameter((ParameterDTO)s);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMonitorMode(object o, MonitorMode value)
        {
            ((MonitorUpdatedEventArgs)o).Mode = value;
        }

        /// <summary>
        /// Both operands are typed as Cursor, so the comparison binds to Cursor's own inequality
        /// operator rather than to object reference inequality.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsCursorDifferent(object o, object s)
        {
            return (Cursor)o != (Cursor)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeCursor(object o)
        {
            ((Cursor)o).Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeFont(object o)
        {
            ((Font)o).Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeWaitHandle(object o)
        {
            ((WaitHandle)o).Dispose();
        }

        /// <summary>
        /// A static method cannot call base members, so this helper routes through the private
        /// instance method below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeContainer(object o, bool s)
        {
            ((MonitorControl)o).DisposeContainerBase(s);
        }

        /// <summary>
        /// base.Dispose reaches UserControl's Dispose(bool) directly; calling the virtual
        /// Dispose(disposing) here would dispatch back to the most-derived override instead.
        /// </summary>
        private void DisposeContainerBase(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// SuspendLayout raises a counter, and layout stays off until as many ResumeLayout calls
        /// bring it back to zero; SuspendChildLayout does the same for another control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SuspendControlLayout(object o)
        {
            ((Control)o).SuspendLayout();
        }

        /// <summary>
        /// BeginInit must be balanced by EndInit on the same component, and property changes made
        /// in between are treated as one initialization batch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BeginComponentInit(object o)
        {
            ((ISupportInitialize)o).BeginInit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SuspendChildLayout(object o)
        {
            ((Control)o).SuspendLayout();
        }

        /// <summary>
        /// The Timer type is spelled out because System.Threading, also imported here, has its own
        /// Timer; this Windows Forms one raises Tick on the UI thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddTimerTickHandler(object o, object s)
        {
            ((System.Windows.Forms.Timer)o).Tick += (EventHandler)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAnchor(object o, AnchorStyles s)
        {
            ((Control)o).Anchor = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLocation(object o, Point s)
        {
            ((Control)o).Location = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRightToLeft(object o, RightToLeft s)
        {
            ((Control)o).RightToLeft = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSize(object o, Size s)
        {
            ((Control)o).Size = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTabIndex(object o, int s)
        {
            ((Control)o).TabIndex = s;
        }

        /// <summary>
        /// Scroll fires for user scroll actions and carries ScrollEventArgs, while ValueChanged
        /// also fires when code sets Value directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddScrollHandler(object o, object s)
        {
            ((ScrollBar)o).Scroll += (ScrollEventHandler)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddValueChangedHandler(object o, object s)
        {
            ((ScrollBar)o).ValueChanged += (EventHandler)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlMargin(object o, Padding s)
        {
            ((Control)o).Margin = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddKeyPressHandler(object o, object s)
        {
            ((Control)o).KeyPress += (KeyPressEventHandler)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddLeaveHandler(object o, object s)
        {
            ((Control)o).Leave += (EventHandler)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetListBorderStyle(object o, BorderStyle s)
        {
            ((ListView)o).BorderStyle = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCheckBoxes(object o, bool s)
        {
            ((ListView)o).CheckBoxes = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFullRowSelect(object o, bool s)
        {
            ((ListView)o).FullRowSelect = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHideSelection(object o, bool s)
        {
            ((ListView)o).HideSelection = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMultiSelect(object o, bool s)
        {
            ((ListView)o).MultiSelect = s;
        }

        /// <summary>
        /// With OwnerDraw true the ListView raises DrawColumnHeader and DrawSubItem, which the
        /// handlers added below must then paint; sub-items are drawn per column only in Details
        /// view, set through SetListView.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOwnerDraw(object o, bool s)
        {
            ((ListView)o).OwnerDraw = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCompatibleStateImageBehavior(object o, bool s)
        {
            ((ListView)o).UseCompatibleStateImageBehavior = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetListView(object o, System.Windows.Forms.View s)
        {
            ((ListView)o).View = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddDrawColumnHeaderHandler(object o, object s)
        {
            ((ListView)o).DrawColumnHeader += (DrawListViewColumnHeaderEventHandler)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddDrawSubItemHandler(object o, object s)
        {
            ((ListView)o).DrawSubItem += (DrawListViewSubItemEventHandler)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddItemSelectionChangedHandler(object o, object s)
        {
            ((ListView)o).ItemSelectionChanged += (ListViewItemSelectionChangedEventHandler)s;
        }

        /// <summary>
        /// Each handler helper casts s to the exact delegate type the event declares, so a delegate
        /// of another type with the same signature still throws InvalidCastException; a null s adds
        /// nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddMouseDownHandler2(object o, object s)
        {
            ((Control)o).MouseDown += (MouseEventHandler)s;
        }

        /// <summary>
        /// The collection returned here, and by GetContainedControls, is the live one, so
        /// AddControl changes what it holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetControls(object o)
        {
            return ((Control)o).Controls;
        }

        /// <summary>
        /// Adding a control that already has a parent moves it here, removing it from the old
        /// collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddControl(object o, object s)
        {
            ((Control.ControlCollection)o).Add((Control)s);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddClickHandler(object o, object s)
        {
            ((Control)o).Click += (EventHandler)s;
        }

        /// <summary>
        /// The parameterless Resources helpers return whatever the named Resources members yield,
        /// typed as object. Callers cast the value, for instance to Image in SetBackgroundImage,
        /// where another type throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFirstResourceImage()
        {
            return Resources.A3oaq2XXSU();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBackgroundImage(object o, object s)
        {
            ((Control)o).BackgroundImage = (Image)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBackgroundImageLayout(object o, ImageLayout s)
        {
            ((Control)o).BackgroundImageLayout = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetVisualStyleBackColor(object o, bool s)
        {
            ((ButtonBase)o).UseVisualStyleBackColor = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResourceObjectB()
        {
            return Resources.yRPakMjcsH();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResourceObjectC()
        {
            return Resources.HvQHUXPf66();
        }

        /// <summary>
        /// GetObject returns null when no resource of that name exists, rather than throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResourceByName(object o, object s)
        {
            return ((global::System.Resources.ResourceManager)o).GetObject((string)s);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPanelBorderStyle(object o, BorderStyle s)
        {
            ((Panel)o).BorderStyle = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddPaintHandler(object o, object s)
        {
            ((Control)o).Paint += (PaintEventHandler)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFormattingEnabled(object o, bool s)
        {
            ((ListControl)o).FormattingEnabled = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDropDownWidth(object o, int s)
        {
            ((ComboBox)o).DropDownWidth = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddSelectedIndexChangedHandler(object o, object s)
        {
            ((ComboBox)o).SelectedIndexChanged += (EventHandler)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAutoSize(object o, bool s)
        {
            ((Control)o).AutoSize = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResourceObjectD()
        {
            return Resources.Pida2tkfbG();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddTextChangedHandler(object o, object s)
        {
            ((Control)o).TextChanged += (EventHandler)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetTransparentColor()
        {
            return Color.Transparent;
        }

        /// <summary>
        /// DrawItem handlers added by AddDrawItemHandler run only when DrawMode is OwnerDrawFixed
        /// or OwnerDrawVariable; with Normal the ComboBox paints its items itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDrawMode(object o, DrawMode s)
        {
            ((ComboBox)o).DrawMode = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDropDownStyle(object o, ComboBoxStyle s)
        {
            ((ComboBox)o).DropDownStyle = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddDrawItemHandler(object o, object s)
        {
            ((ComboBox)o).DrawItem += (DrawItemEventHandler)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddKeyDownHandler(object o, object s)
        {
            ((Control)o).KeyDown += (KeyEventHandler)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPictureTabIndex(object o, int s)
        {
            ((PictureBox)o).TabIndex = s;
        }

        /// <summary>
        /// TabStop false keeps the PictureBox out of keyboard tab navigation, while TabIndex still
        /// fixes its position in the tab order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPictureTabStop(object o, bool s)
        {
            ((PictureBox)o).TabStop = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddMouseEnterHandler(object o, object s)
        {
            ((Control)o).MouseEnter += (EventHandler)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddMouseLeaveHandler(object o, object s)
        {
            ((Control)o).MouseLeave += (EventHandler)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddMouseMoveHandler(object o, object s)
        {
            ((Control)o).MouseMove += (MouseEventHandler)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddMouseUpHandler(object o, object s)
        {
            ((Control)o).MouseUp += (MouseEventHandler)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetDarkGrayColor()
        {
            return Color.DarkGray;
        }

        /// <summary>
        /// MinimumSize clamps later size changes: with MinimumSize 200x100, setting Size to 150x80
        /// leaves the control at 200x100.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMinimumSize(object o, Size s)
        {
            ((Control)o).MinimumSize = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddSizeChangedHandler(object o, object s)
        {
            ((Control)o).SizeChanged += (EventHandler)s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAllowDrop(object o, bool s)
        {
            ((Control)o).AllowDrop = s;
        }

        /// <summary>
        /// AutoScaleDimensions records the dimensions the layout was designed at; under
        /// AutoScaleMode.Font, a design font of 6x13 shown at 7x15 stretches widths by 7/6 and
        /// heights by 15/13.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAutoScaleDimensions(object o, SizeF s)
        {
            ((ContainerControl)o).AutoScaleDimensions = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAutoScaleMode(object o, AutoScaleMode s)
        {
            ((ContainerControl)o).AutoScaleMode = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetContainedControls(object o)
        {
            return ((Control)o).Controls;
        }

        /// <summary>
        /// DoubleBuffered is protected, and C# allows access to it from MonitorControl only through
        /// a MonitorControl-typed expression, hence this cast. Double buffering paints into an
        /// off-screen buffer first, which reduces flicker.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDoubleBuffered(object o, bool s)
        {
            ((MonitorControl)o).DoubleBuffered = s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMarginPadding(object o, Padding s)
        {
            ((Control)o).Margin = s;
        }
    }
}
