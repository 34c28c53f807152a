/*
 * Reads a small DriveWindow parameter file from memory under two thread cultures and checks that
 * its decimal values come out the same, so the reader's number parsing must not follow the current
 * culture.
 */
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Core.Modules.ParameterBrowser.Import;
using Xunit;

namespace Core.Tests
{
    public class DriveWindowFileTests
    {
        [Theory]
        [InlineData("en-US")]
        [InlineData("de-DE")]
        public void DecimalValuesReadTheSameOnEveryCulture(string culture)
        {
            var before = Thread.CurrentThread.CurrentCulture;
            // de-DE takes a comma as its decimal separator, so parsing "42.5" by the current
            // culture would not give 42.5 there.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            try
            {
                var text = "[DriveWindow 2.0 Properties]\nEndOfDataChain\nControlBoard\n<ProductFamily>;;;ACSM1\nEndOfDataChain\nGroup;10:Start\n"
                    + "Par:Ratio;<ParameterPrefix>.10.2;0;42.5;-0.5;100.25;\nEndOfDataChain\n";
                var reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(text)));
                var parameter = new DriveWindowParameterFileReader().ReadParameterData(reader, "drive.drv").ParameterGroupList[0].ParameterList[0].Parameter;

                // Value, Min and Max match the fourth, fifth and sixth fields of the Par line.
                Assert.Equal(42.5, parameter.Value);
                Assert.Equal(-0.5, parameter.Min);
                Assert.Equal(100.25, parameter.Max);
            }
            finally
            {
                // Puts the culture back so later tests on this thread keep theirs.
                Thread.CurrentThread.CurrentCulture = before;
            }
        }
    }
}
