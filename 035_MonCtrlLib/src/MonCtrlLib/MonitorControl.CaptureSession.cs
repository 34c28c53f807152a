/*
 * Provides small static helpers that take untyped arguments, cast them to Windows Forms types, and
 * then set a name or size, attach a Load, DragDrop, DragEnter, Paint, MouseDown or Resize handler,
 * resume or perform layout, or end initialization. It also holds a nested class that groups a
 * capture offset with its configuration and sample sets. Each helper is marked so the JIT keeps it
 * as a separate call instead of inlining it. The helpers share no state.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Core.Lib.MarkerClass;
using Core.Lib.BaseClass;

namespace MonCtrlLib
{
    public partial class MonitorControl : System.Windows.Forms.UserControl
    {
        #region Designer Code
        /// <summary>
        /// The target is cast to Control and the value to string. An argument of another type
        /// throws InvalidCastException at the cast, before any property changes.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void SetControlName(object o, object s) { ((global::System.Windows.Forms.Control)o).Name = (string)s; }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void SetControlSize(object o, global::System.Drawing.Size s) { ((global::System.Windows.Forms.Control)o).Size = s; }
        /// <summary>
        /// Load needs a UserControl, not just a Control. Handlers are cast to the event's exact
        /// delegate type, and a null handler passes the cast and adds no handler.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void AddLoadHandler(object o, object s) { ((global::System.Windows.Forms.UserControl)o).Load += (global::System.EventHandler)s; }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void AddDragDropHandler(object o, object s) { ((global::System.Windows.Forms.Control)o).DragDrop += (global::System.Windows.Forms.DragEventHandler)s; }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void AddDragEnterHandler(object o, object s) { ((global::System.Windows.Forms.Control)o).DragEnter += (global::System.Windows.Forms.DragEventHandler)s; }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void AddPaintHandler2(object o, object s) { ((global::System.Windows.Forms.Control)o).Paint += (global::System.Windows.Forms.PaintEventHandler)s; }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void AddMouseDownHandler(object o, object s) { ((global::System.Windows.Forms.Control)o).MouseDown += (global::System.Windows.Forms.MouseEventHandler)s; }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void AddResizeHandler(object o, object s) { ((global::System.Windows.Forms.Control)o).Resize += (global::System.EventHandler)s; }
        /// <summary>
        /// Passing true to ResumeLayout also runs any pending layout at once. Passing false only
        /// re-enables layout.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void ResumeControlLayout(object o, bool s) { ((global::System.Windows.Forms.Control)o).ResumeLayout(s); }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void PerformControlLayout(object o) { ((global::System.Windows.Forms.Control)o).PerformLayout(); }
        /// <summary>
        /// The object must implement ISupportInitialize, or the cast throws.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void EndComponentInit(object o) { ((global::System.ComponentModel.ISupportInitialize)o).EndInit(); }
        /// <summary>
        /// Same body as ResumeControlLayout, and the next helper matches PerformControlLayout.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void ResumeControlLayoutWithFlag(object o, bool s) { ((global::System.Windows.Forms.Control)o).ResumeLayout(s); }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void PerformControlLayoutAgain(object o) { ((global::System.Windows.Forms.Control)o).PerformLayout(); }

        /// <summary>
        /// Groups the values of one capture: a starting offset, its configuration and its sample
        /// sets. It runs no logic of its own.
        /// </summary>
        internal class CaptureSession
        {
            /// <summary>
            /// Configuration is typed as object, so readers must cast it back to
            /// DataloggerConfiguration to use its members.
            /// </summary>
            public uint Offset; public object Configuration; public Core.Lib.BaseClass.DataloggerSampleSets SampleSets;
            /// <summary>
            /// Stores its arguments as given without null checks, so any field may be null.
            /// </summary>
            public CaptureSession(uint offset, Core.Lib.BaseClass.DataloggerConfiguration configuration, Core.Lib.BaseClass.DataloggerSampleSets sampleSets) { Offset = offset; Configuration = configuration; SampleSets = sampleSets; }
        }
        #endregion
    }
}
