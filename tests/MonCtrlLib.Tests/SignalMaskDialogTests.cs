/*
 * Checks that the signal settings dialog turns ticked bit check boxes into the signal's mask. It
 * opens on a mask of 0x5, changes two boxes, and invokes the OK handler through reflection,
 * because both the boxes and the handler are private.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using MonCtrlLib;
using MonitorSettingsUI;
using Xunit;

public class SignalMaskDialogTests
{
    // The dialog reads only the monitor's Signals: every call answers with the list.
    private class Monitor : RealProxy
    {
        private readonly List<ISignal> signals;
        public Monitor(List<ISignal> signals) : base(typeof(IMonitorControl)) { this.signals = signals; }
        /// <summary>
        /// Whatever member is called, the list is returned, so this proxy only suits reads of
        /// Signals.
        /// </summary>
        public override IMessage Invoke(IMessage msg) => new ReturnMessage(signals, null, 0, null, (IMethodCallMessage)msg);
    }

    /// <summary>
    /// Reads a private instance field by name and casts it to the requested type.
    /// </summary>
    private static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    [Fact]
    public void OkWritesTheTickedBitsBackAsTheMask()
    {
        var signal = new Signal("S", 0, 1, null, null) { Mask = 0x5, ParDataType = ParDataType.U32 };
        var control = (IMonitorControl)new Monitor(new List<ISignal> { signal }).GetTransparentProxy();
        using (var dialog = new MonitorSettingsForm(control, 0))
        {
            Assert.True(Field<CheckBox>(dialog, "bit02CheckBox").Checked);
            Field<CheckBox>(dialog, "bit00CheckBox").Checked = false;
            Field<CheckBox>(dialog, "bit31CheckBox").Checked = true;
            dialog.GetType().GetMethod("OkButton_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty });
        }
        // Bit 0 is cleared, bit 2 is kept and bit 31 is set, so 0x5 becomes 0x80000004.
        Assert.Equal(0x80000004U, signal.Mask);
    }
}
