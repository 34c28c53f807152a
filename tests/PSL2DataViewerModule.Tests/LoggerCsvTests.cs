using System.IO;
using System.Linq;
using PSL2DataViewerModule.Models;
using PSL2DataViewerModule.Services;
using Xunit;

namespace PSL2DataViewerModule.Tests
{
    public class LoggerCsvTests
    {
        static CsvDocument Load(params string[] lines)
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, lines);
            var document = new CsvDocument();
            document.Load(file, ';');
            File.Delete(file);
            return document;
        }

        // As the viewer opens a logger file: the CSV read, the module's currents loaded and the totals calculated.
        [Fact]
        public void LoggerCsvIsReadAndTotalsCalculated()
        {
            var document = Load(
                "Time: 3:1234",
                "Time (ms);IA-11;IB-11;IC-11;UC-11;DEBUG-0;No Comm Latched 1;No Comm Latched 2",
                "-1,5;40;20;10;50;1F;0;1",
                "",
                "0;-40;0;5;60;0;0;1");
            Assert.Equal("3", document.TriggerDate);
            Assert.Equal(2, document.Items.Count);

            var data = new Calculation();
            data.Load_data(document, 1);
            int channels = data.GetNumberOfChannels(document, 2);
            data.Calculate(500, 800, 7, channels, 10);

            Assert.Equal(1, channels);
            Assert.Equal("IA-11", data.ia[0].Title);
            Assert.Equal(new[] { -1.5, 0 }, data.ia[0].Points.Select(p => p.X));
            Assert.Equal(new[] { 31.0, 0 }, data.debug[0].Points.Select(p => p.Y));
            // 40 % of a 500 A range; the DC voltage 50 % of 800 V.
            Assert.Equal(new[] { 200.0, -200 }, data.total[0].Points.Select(p => p.Y));
            Assert.Equal(400, data.total[3].Points[0].Y);
        }

        // A file without the header row gives no headers and no rows: the viewer stops with "Header not found".
        [Fact]
        public void FileWithoutHeaderRowHasNoHeaders()
        {
            var document = Load("Time: 3:1234", "1;2;3");
            Assert.Null(document.Headers);
            Assert.Empty(document.Items);
        }

        // A time line without the time part still loads; the trigger time is then left unset.
        [Fact]
        public void TimeLineWithoutTimePartLoads()
        {
            var document = Load("Time: 3", "Time (ms);IA-11", "0;1");
            Assert.Equal("3", document.TriggerDate);
            Assert.Null(document.TriggerTime);
            Assert.Single(document.Items);
        }

        [Theory]
        [InlineData("1,5", 1.5f)]
        [InlineData("-2.25", -2.25f)]
        [InlineData("n/a", float.NaN)]
        [InlineData(null, float.NaN)]
        public void CellsReadWithCommaOrPoint(string cell, float value)
        {
            Assert.Equal(value, new Calculation().ParseFloat(cell));
        }
    }
}
