using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Views;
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
    /// The editor a step's numeric parameter shows: its box beside the unit, range and default labels.
    /// </summary>
    public class ParameterControlTests
    {
        [Fact]
        public void NumericParameterShowsItsLimitsUnitAndDefaultAndFollowsItsBoxWidth()
        {
            using (var control = new NumericParameterControl { Min = "0", Max = "1500", Unit = "rpm", DefaultValue = "750" })
            {
                Assert.Equal(0d, control.InnerControl.Min);
                Assert.Equal(1500d, control.InnerControl.Max);
                Assert.Equal(" rpm", control.Unit);
                Assert.Equal("750", control.DefaultValue);

                control.SetInfoPanelWidth(100);
                control.InnerControl.Width = 200;
                Assert.Equal(300, control.Width);
            }
        }

        [Fact]
        public void EnterInTheValueBoxWritesNothingWhileWriteIsDisabled()
        {
            // The read/write dialog is shown with no drive connected, so its Write button is off.
            var drive = Fake<IDriveConnectivityService>.Of((name, args) => name == "get_Channels" ? new IChannelInfo[0] : null);
            var recent = Fake<IRecentlyUsedService<IParameter>>.Of((name, args) => name == "get_ItemKeys" ? new string[0] : null);
            using (var dialog = new ReadWriteValueDialog(drive, new EventAggregator(), recent, Fake<IParametersProvider>.Of((n, a) => null), new ApplicationLanguageChangedEvent(), CommandTests.Logger()))
            {
                int written = 0;
                dialog.ValueWritten += (s, e) => written++;
                typeof(Form).GetMethod("OnShown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { EventArgs.Empty });

                var valueBox = (Control)typeof(ReadWriteValueDialog).GetField("ValueBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(valueBox, new object[] { new KeyEventArgs(Keys.Return) });

                Assert.Equal(0, written);
            }
        }

        [Fact]
        public void ComboParameterIsBuiltOnceAroundItsBox()
        {
            using (var control = new DRAVEVIO.DriveStartup.Controls.Parameters.ComboBoxParameterControl())
            {
                Assert.Same(control, Assert.Single(control.Controls.Cast<Control>()).Parent);
                Assert.Same(control.Controls[0], control.InnerControl.Parent);
            }
        }
    }
}
