/*
 * Checks the text the display converter makes from a double for a given number of decimals, under
 * a fixed culture.
 */
using System.Globalization;
using System.Threading;
using Core.Lib.Converters;
using Xunit;

namespace CoreLib.Tests
{
    public class ValueDisplayTests
    {
        // What a decimal parameter's value column and the monitor's signal values show.
        [Theory]
        [InlineData(42.57, 2, "42.57")]
        [InlineData(42.57, 12, "Parameter View Design Error.")]
        public void DecimalValuesShowWithTheirDecimals(double value, int decimals, string shown)
        {
            var before = Thread.CurrentThread.CurrentCulture;
            // With en-US the decimal separator is a point, giving "42.57". The finally block puts
            // back the thread's earlier culture for later tests.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                Assert.Equal(shown, ParameterValueDisplayConverter.ConvertNumericToString(value, decimals));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }
        }
    }
}
