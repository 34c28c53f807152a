/*
 * Gives the control's setup and runtime code static, loosely typed access to WinForms members:
 * each helper takes the target as object, casts it to the needed control type, then sets a
 * property, subscribes a handler, or reads back state. Resource, colour and cursor getters hand
 * values back as object or Color for callers to cast and pass on. Every cast is unchecked, so
 * passing the wrong control type throws InvalidCastException, and a null target throws
 * NullReferenceException on the member access. Handler helpers only add subscriptions and never
 * remove them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MonCtrlLib
{
	public partial class MonitorControl : UserControl, IMonitorControl
	{
		#region Designer helpers

		/// <summary>
		/// NoInlining stops the JIT from folding these one-line bodies into callers, so each helper
		/// keeps its own stack frame; every method below carries the same attribute.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetChangeDriveImage()
		{
			// The image comes back typed as object, so the caller must cast it back to the image
			// type before assigning it to a control.
			return MonCtrlLib.Properties.Resources.ChangeDrive_16x16;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAlign2Image()
		{
			return MonCtrlLib.Properties.Resources.Align2;
		}

		/// <summary>
		/// A value that is not a string throws InvalidCastException here; null passes the cast
		/// unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlText(object control, object value)
		{
			((Control)control).Text = (string)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetResourceObject(object resources, object name)
		{
			// GetObject looks up the name for the current UI culture and returns null when no
			// resource has that name.
			return ((ResourceManager)resources).GetObject((string)name);
		}

		/// <summary>
		/// The cast is to Panel specifically; labels need SetLabelBorderStyle, since passing a
		/// Label here fails the cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetPanelBorderStyle(object control, BorderStyle value)
		{
			((Panel)control).BorderStyle = value;
		}

		/// <summary>
		/// Each call adds another subscription, so registering the same handler twice makes it run
		/// twice per paint; AddControlPaintHandler does exactly the same thing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddPaintHandler(object control, object handler)
		{
			((Control)control).Paint += (PaintEventHandler)handler;
		}

		/// <summary>
		/// Casting to ListControl lets one helper serve both ComboBox and ListBox targets.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFormattingEnabled(object control, bool value)
		{
			((ListControl)control).FormattingEnabled = value;
		}

		/// <summary>
		/// ComboBox rejects widths below 1 with ArgumentOutOfRangeException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDropDownWidth(object control, int value)
		{
			((ComboBox)control).DropDownWidth = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddSelectedIndexChangedHandler(object control, object handler)
		{
			((ComboBox)control).SelectedIndexChanged += (EventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetAutoSize(object control, bool value)
		{
			((Control)control).AutoSize = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetWhiteSmokeColor()
		{
			return Color.WhiteSmoke;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAutoImage()
		{
			return MonCtrlLib.Properties.Resources.auto;
		}

		/// <summary>
		/// Returned as object so it can be handed straight to SetCursor, which casts it back to
		/// Cursor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDefaultCursor()
		{
			return Cursors.Default;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetCursor(object control, object value)
		{
			((Control)control).Cursor = (Cursor)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetForeColor(object control, Color value)
		{
			((Control)control).ForeColor = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetLabelBorderStyle(object control, BorderStyle value)
		{
			((Label)control).BorderStyle = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetLabelTextAlign(object control, ContentAlignment value)
		{
			((Label)control).TextAlign = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddTextChangedHandler(object control, object handler)
		{
			((Control)control).TextChanged += (EventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetTransparentColor()
		{
			return Color.Transparent;
		}

		/// <summary>
		/// With an owner-draw mode the combo box paints nothing itself, so a DrawItem handler (see
		/// AddDrawItemHandler) must be attached for items to appear.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetComboDrawMode(object control, DrawMode value)
		{
			((ComboBox)control).DrawMode = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetComboDropDownStyle(object control, ComboBoxStyle value)
		{
			((ComboBox)control).DropDownStyle = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddDrawItemHandler(object control, object handler)
		{
			((ComboBox)control).DrawItem += (DrawItemEventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddCheckedChangedHandler(object control, object handler)
		{
			((CheckBox)control).CheckedChanged += (EventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetDimGrayColor()
		{
			return Color.DimGray;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddKeyDownHandler(object control, object handler)
		{
			((Control)control).KeyDown += (KeyEventHandler)handler;
		}

		/// <summary>
		/// Only PictureBox targets pass this cast, although TabIndex is defined on every Control.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetPictureBoxTabIndex(object control, int value)
		{
			((PictureBox)control).TabIndex = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetPictureBoxTabStop(object control, bool value)
		{
			((PictureBox)control).TabStop = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddMouseEnterHandler(object control, object handler)
		{
			((Control)control).MouseEnter += (EventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddMouseLeaveHandler(object control, object handler)
		{
			((Control)control).MouseLeave += (EventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddMouseMoveHandler(object control, object handler)
		{
			((Control)control).MouseMove += (MouseEventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddMouseUpHandler(object control, object handler)
		{
			((Control)control).MouseUp += (MouseEventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetDarkGrayColor()
		{
			return Color.DarkGray;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMinimumSize(object control, Size value)
		{
			((Control)control).MinimumSize = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddSizeChangedHandler(object control, object handler)
		{
			((Control)control).SizeChanged += (EventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetAllowDrop(object control, bool value)
		{
			((Control)control).AllowDrop = value;
		}

		/// <summary>
		/// Casting to ContainerControl works for UserControl and Form, since both derive from it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetAutoScaleDimensions(object control, SizeF value)
		{
			((ContainerControl)control).AutoScaleDimensions = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetAutoScaleMode(object control, AutoScaleMode value)
		{
			((ContainerControl)control).AutoScaleMode = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetControls(object control)
		{
			// Returns the live child collection as object; adding to it after casting parents the
			// new control immediately.
			return ((Control)control).Controls;
		}

		/// <summary>
		/// DoubleBuffered is protected on Control; casting to MonitorControl lets this class's
		/// static code reach it, so any other control type fails the cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDoubleBuffered(object control, bool value)
		{
			((MonitorControl)control).DoubleBuffered = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMargin(object control, Padding value)
		{
			((Control)control).Margin = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlName(object control, object value)
		{
			((Control)control).Name = (string)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSize(object control, Size value)
		{
			((Control)control).Size = value;
		}

		/// <summary>
		/// Load fires once, before the user control is first shown, so handlers added after that
		/// point never run.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddLoadHandler(object control, object handler)
		{
			((UserControl)control).Load += (EventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddDragDropHandler(object control, object handler)
		{
			((Control)control).DragDrop += (DragEventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddDragEnterHandler(object control, object handler)
		{
			((Control)control).DragEnter += (DragEventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddControlPaintHandler(object control, object handler)
		{
			((Control)control).Paint += (PaintEventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddMouseDownHandler(object control, object handler)
		{
			((Control)control).MouseDown += (MouseEventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddResizeHandler(object control, object handler)
		{
			((Control)control).Resize += (EventHandler)handler;
		}

		/// <summary>
		/// Passing false resumes layout without running a pending pass, leaving
		/// PerformControlLayout to apply it afterwards; ResumeOwnLayout has the same body.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResumeControlLayout(object control, bool performLayout)
		{
			((Control)control).ResumeLayout(performLayout);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void PerformControlLayout(object control)
		{
			((Control)control).PerformLayout();
		}

		/// <summary>
		/// Closes a batch opened by BeginInit on the same object; the target must implement
		/// ISupportInitialize or the cast throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void EndControlInit(object control)
		{
			((ISupportInitialize)control).EndInit();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResumeOwnLayout(object control, bool performLayout)
		{
			((Control)control).ResumeLayout(performLayout);
		}

		/// <summary>
		/// Forces a layout pass now, applying whatever changes accumulated while layout was
		/// suspended.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void PerformOwnLayout(object control)
		{
			((Control)control).PerformLayout();
		}

		#endregion

		#region Control state helpers

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetControlHeight(object control)
		{
			return ((Control)control).Height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetControlWidth(object control)
		{
			return ((Control)control).Width;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsControlEnabled(object control)
		{
			return ((Control)control).Enabled;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlEnabled(object control, bool value)
		{
			((Control)control).Enabled = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsControlVisible(object control)
		{
			return ((Control)control).Visible;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlVisible(object control, bool value)
		{
			((Control)control).Visible = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetControlLeft(object control)
		{
			return ((Control)control).Left;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetControlRight(object control)
		{
			// Right is Left plus Width, so a control at Left 10 with Width 50 reports 60.
			return ((Control)control).Right;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Point ControlPointToScreen(object control, Point point)
		{
			// Converts client coordinates to screen coordinates: if the client origin sits at
			// screen (200,100), point (5,5) becomes (205,105).
			return ((Control)control).PointToScreen(point);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InvalidateControl(object control, bool invalidateChildren)
		{
			((Control)control).Invalidate(invalidateChildren);
		}

		#endregion
	}
}
