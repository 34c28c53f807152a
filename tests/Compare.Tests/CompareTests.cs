/*
 * Tests how a master drive's parameter is compared with a slave drive's: whether the two values
 * count as the same, and how compared rows are saved as tab-separated text. Parameter wraps a
 * DriveParameter named Speed in rpm around a raw value, and Row builds a visible CompareParameter
 * from a key and two such sides, either of which may be null.
 */
using System.Collections.Generic;
using System.IO;
using Compare.ViewModel;
using Core.Lib.BaseClass;
using Xunit;

namespace Compare.Tests
{
    public class CompareTests
    {
        class Parameter : ParameterViewModel
        {
            public Parameter(object value, int decimals = 0)
            {
                Parameter = new DriveParameter { Name = "Speed", Unit = "rpm", DisplayDecimals = decimals, RawValue = value };
            }
            public override BitPointer NewParameterPointer() => null;
            public override BitPointer NewParameterPointer(uint value) => null;
        }

        static CompareParameter Row(string key, Parameter master, Parameter slave) =>
            new CompareParameter { Key = key, Master = master, Slave = slave, IsVisible = true };

        // As the export joins them: the compared rows written after the header lines, both drives mirrored per line.
        [Fact]
        public void ComparisonIsSavedAsText()
        {
            var same = Row("1.1", new Parameter(1450), new Parameter(1450));
            var differs = Row("1.2", new Parameter(10), new Parameter(12));
            Assert.True(same.IsSameValue);
            Assert.False(differs.IsSameValue);

            // The header list gives the first line and each row one line after it, so two rows
            // make three lines.
            string file = Path.GetTempFileName();
            new CompareFileWriter().WriteToFile(file, new List<string> { "Parameter compare" }, new[] { same, differs });

            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            Assert.Equal(3, lines.Length);
            Assert.Equal("Parameter compare", lines[0]);
            // The line mirrors the drives around the values: key, name, unit and master value,
            // then slave value, unit, name, key.
            Assert.Equal(new[] { "1.2", "Speed", "rpm", differs.Master.Value, differs.Slave.Value, "rpm", "Speed", "1.2" }, lines[2].Split('\t'));
        }

        // Values are compared as shown: rounded to the master's decimals.
        [Theory]
        [InlineData(2.04, 1.96, 1, true)]
        [InlineData(2.04, 1.96, 2, false)]
        [InlineData(5.0, 5.0, 0, true)]
        public void ValuesAreComparedAtTheMastersDecimals(double master, double slave, int decimals, bool same)
        {
            // With one master decimal, 2.04 and 1.96 both show as 2.0 and match; with two they
            // differ, while the slave's own decimals (0) play no part.
            Assert.Equal(same, Row("1", new Parameter(master, decimals), new Parameter(slave, 0)).IsSameValue);
        }

        // A parameter only one side has is never the same, and its line keeps the other side's columns empty.
        [Fact]
        public void OneSidedRowIsNeverSameAndLeavesItsColumnsEmpty()
        {
            var row = Row("3.1", null, new Parameter(7));
            Assert.False(row.IsSameValue);
            // The missing master leaves its key, name, unit and value columns empty, hence four
            // tabs.
            Assert.Equal("\t\t\t\t" + row.Slave.Value + "\trpm\tSpeed\t3.1", row.GetPrintLine());
        }
    }
}
