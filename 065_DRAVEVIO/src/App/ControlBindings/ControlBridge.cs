/*
 * Wraps a Windows Forms control stored as an object, and casts it to Control inside static helpers
 * that set its enabled state or attach click handlers.
 */
using System;
using System.Windows.Forms;

namespace App.ControlBindings
{
    internal class ControlBridge : ControlWrapperBase
    {
        private readonly object control;

        public override void SetEnabled(bool enabled)
        {
            SetControlEnabled(control, enabled);
        }

        /// <summary>
        /// A click refreshes this wrapper through the static RefreshInstance helper.
        /// </summary>
        private void OnControlClick(object sender, EventArgs e)
        {
            RefreshInstance(this);
        }

        /// <summary>
        /// The casts throw InvalidCastException when target is not a Control or handler is not an
        /// EventHandler.
        /// </summary>
        internal static void AttachClick(object target, object handler)
        {
            ((Control)target).Click += (EventHandler)handler;
        }

        internal static void SetControlEnabled(object target, bool enabled)
        {
            ((Control)target).Enabled = enabled;
        }

        internal static void RefreshInstance(object instance)
        {
            ((ControlWrapperBase)instance).Refresh();
        }
    }
}
