/*
 * Tests of parameter editors. NumericParameterControl turns its string limits into numbers on its
 * inner control and sizes itself from its two parts. ReadWriteValueDialog is given a real window
 * handle and a typed address, then the message loop is pumped until its state settles before Enter
 * is simulated on its value box. Private fields and the protected OnKeyDown are reached by
 * reflection, and ComboBoxParameterControl is checked to wrap its box in exactly one child.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Views;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.WizardEngine;
using Microsoft.Practices.Prism.PubSubEvents;
using Tests.Shared;
using Xunit;

namespace DriveStartupUi.Tests
{
    /// <summary>
    /// The editor a step's numeric parameter shows: its box beside the unit, range and default labels;
    /// and the read/write dialog's value box, which writes a parameter to the drive.
    /// </summary>
    public class ParameterControlTests
    {
        [Fact]
        public void NumericParameterShowsItsLimitsUnitAndDefaultAndFollowsItsBoxWidth()
        {
            // Limits and default are given as text; Min and Max come back as doubles on the inner
            // control, while the default stays a string.
            using (var control = new NumericParameterControl { Min = "0", Max = "1500", Unit = "rpm", DefaultValue = "750" })
            {
                Assert.Equal(0d, control.InnerControl.Min);
                Assert.Equal(1500d, control.InnerControl.Max);
                // The unit is stored with a leading space.
                Assert.Equal(" rpm", control.Unit);
                Assert.Equal("750", control.DefaultValue);

                // Width follows the two parts: an info panel of 100 plus an inner box of 200 gives
                // 300, and the inner box is widened after the panel is set.
                control.SetInfoPanelWidth(100);
                control.InnerControl.Width = 200;
                Assert.Equal(300, control.Width);
            }
        }

        [Fact]
        public void EnterInTheValueBoxWritesNothingWhileWriteIsDisabled()
        {
            // No drive is connected and the address names no parameter, so Write is off.
            int writes = 0;
            // The one channel reports board "B1"; every drive member named Write… adds one to
            // writes, so writes counts what reached the drive.
            var channel = Fake<IChannelInfo>.Of((name, args) => name == "ToBoardIdentifier" ? "B1" : null);
            var drive = Fake<IDriveConnectivityService>.Of((name, args) =>
                name == "get_Channels" ? new[] { channel } : name.StartsWith("Write") ? (object)++writes : null);
            using (var dialog = ReadWriteDialog(drive, null))
            {
                int written = 0;
                dialog.ValueWritten += (s, e) => written++;
                // The dialog settles after the address is typed; wait until its Write button is
                // off before pressing Enter.
                Pump(() => !Field<Button>(dialog, "WriteButton").Enabled);

                PressEnter(Field<Control>(dialog, "ValueBox"));

                Assert.Equal(0, writes);
                Assert.Equal(0, written);
            }
        }

        [Fact]
        public void WriteTheDriveRefusesIsNotReportedAsWritten()
        {
            // The read/write command closes the dialog on ValueWritten; a refused write must leave
            // it open with its error.
            var channel = Fake<IChannelInfo>.Of((name, args) => name == "ToBoardIdentifier" ? "B1" : null);
            // The drive reports a connection, but every write throws WriteFailedException.
            var drive = Fake<IDriveConnectivityService>.Of((name, args) =>
            {
                if (name.StartsWith("Write"))
                    throw new WriteFailedException("refused");
                return name == "get_Channels" ? new[] { channel } : name == "get_IsConnectedToDevice" ? (object)true : null;
            });
            // The parameter's value is "1", so the value box shows "1" once the lookup has
            // finished.
            var parameter = Fake<IParameter>.Of((name, args) =>
                name == "get_Value" ? "1" : name == "get_FormattedValue" ? new FormattedValue { Value = "1" } : null);
            using (var dialog = ReadWriteDialog(drive, parameter))
            {
                int written = 0;
                dialog.ValueWritten += (s, e) => written++;
                var valueBox = Field<Control>(dialog, "ValueBox");
                Pump(() => valueBox.Text == "1");

                PressEnter(valueBox);

                // The test also needs the press to return normally: an exception escaping
                // OnKeyDown would come out of Invoke as a TargetInvocationException.
                Assert.Equal(0, written);
            }
        }

        // The read/write dialog with address P.12.5 typed in, on its own window handle so that its
        // parameter lookup ends on this thread.
        private static ReadWriteValueDialog ReadWriteDialog(IDriveConnectivityService drive, IParameter parameter)
        {
            // The recently-used list starts with no keys.
            var recent = Fake<IRecentlyUsedService<IParameter>>.Of((name, args) => name == "get_ItemKeys" ? new string[0] : null);
            // The parameters provider answers every call with the given parameter, null in the
            // first test.
            var dialog = new ReadWriteValueDialog(drive, new EventAggregator(), recent, Fake<IParametersProvider>.Of((n, a) => parameter), new ApplicationLanguageChangedEvent(), CommandTests.Logger());
            // Reading Handle creates the window, and the assertion checks that this worked.
            Assert.NotEqual(IntPtr.Zero, dialog.Handle);
            // Typed after the handle exists, so the lookup this starts can report back through the
            // window.
            Field<Control>(dialog, "AddressBox").Text = "P.12.5";
            return dialog;
        }

        /// <summary>
        /// Reads a private instance field by name; a wrong name gives a NullReferenceException,
        /// since GetField returns null.
        /// </summary>
        private static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        private static void Pump(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            // Runs the message loop in 10 ms steps for up to 5000 ms; the final assert turns a
            // timeout into a failure rather than a hang.
            while (!done() && watch.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }

            Assert.True(done());
        }

        /// <summary>
        /// Calls the protected OnKeyDown with Return directly, so the control's KeyDown handling
        /// runs without a real key message.
        /// </summary>
        private static void PressEnter(Control box) =>
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyEventArgs(Keys.Return) });

        [Fact]
        public void ComboParameterIsBuiltOnceAroundItsBox()
        {
            using (var control = new DRAVEVIO.DriveStartup.Controls.Parameters.ComboBoxParameterControl())
            {
                // Assert.Single fails if the control builds its parts twice; the one child belongs
                // to the control, and the inner box sits inside that child.
                Assert.Same(control, Assert.Single(control.Controls.Cast<Control>()).Parent);
                Assert.Same(control.Controls[0], control.InnerControl.Parent);
            }
        }
    }
}
