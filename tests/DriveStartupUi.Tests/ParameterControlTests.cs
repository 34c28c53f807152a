using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls;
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
            // Min and Max are given as text and reach the inner box as doubles: "0" becomes 0,
            // "1500" becomes 1500.
            using (var control = new NumericParameterControl { Min = "0", Max = "1500", Unit = "rpm", DefaultValue = "750" })
            {
                Assert.Equal(0d, control.InnerControl.Min);
                Assert.Equal(1500d, control.InnerControl.Max);
                // The unit comes back with a leading space, so it can sit directly after the
                // value.
                Assert.Equal(" rpm", control.Unit);
                Assert.Equal("750", control.DefaultValue);

                // The control's width is the info panel plus the box: 100 + 200 = 300. Resizing
                // the box afterwards must still update the total.
                control.SetInfoPanelWidth(100);
                control.InnerControl.Width = 200;
                Assert.Equal(300, control.Width);
            }
        }

        [Fact]
        public void ComboParameterIsBuiltOnceAroundItsBox()
        {
            using (var control = new DRAVEVIO.DriveStartup.Controls.Parameters.ComboBoxParameterControl())
            {
                // Exactly one direct child, and the box sits inside that child. This shows the
                // wrapper is built once, not nested twice.
                Assert.Same(control, Assert.Single(control.Controls.Cast<Control>()).Parent);
                Assert.Same(control.Controls[0], control.InnerControl.Parent);
            }
        }
    }
}
