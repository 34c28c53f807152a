/*
 * Tests separate FirstLayer helpers. Graph<string> gives a topological order and finds cycles, and
 * ConcurrentBindingList sorts with one notification. XLSXProvider reads workbooks written here
 * with the Open XML SDK. Mapper finds a resolver exported in this assembly. Each spreadsheet test
 * writes its own temporary file and deletes it after reading.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Dravevio.NextGenAP.Core.Converters;
using DRAVEVIO.DataStructures;
using DRAVEVIO.DriveStartup.Excel.Xlsx;
using Xunit;

namespace FirstLayer.Tests
{
    public class FirstLayerTests
    {
        [Fact]
        public void GraphOrdersDependenciesAndFindsCycles()
        {
            var graph = new Graph<string>();
            // An edge points from an item to what it needs: package needs config and address, and
            // config needs address.
            graph.AddEdge("package", "config");
            graph.AddEdge("config", "address");
            graph.AddEdge("package", "address");

            // Targets come before the items that depend on them.
            var order = graph.SortTopologicaly();
            Assert.Equal(new[] { "address", "config", "package" }, order);

            Assert.False(graph.ContainsCycle());

            // This closes the loop address → package → config → address.
            graph.AddEdge("address", "package");
            Assert.True(graph.ContainsCycle());
        }

        // A cycle check before the sort hides no vertex from it.
        [Fact]
        public void GraphSortsAfterACycleCheck()
        {
            var graph = new Graph<string>();
            graph.AddEdge("package", "config");
            Assert.False(graph.ContainsCycle());

            Assert.Equal(new[] { "config", "package" }, graph.SortTopologicaly());
        }

        // A binding list over an array sorts it and tells bound controls.
        [Fact]
        public void BindingListOverAnArraySortsAndResets()
        {
            // Sort gives a single Reset for the whole list, not one change per moved item.
            var list = new ConcurrentBindingList<int>(new[] { 3, 1, 2 });
            var changes = new List<ListChangedType>();
            list.ListChanged += (s, e) => changes.Add(e.ListChangedType);

            list.Sort();

            Assert.Equal(new[] { 1, 2, 3 }, list);
            Assert.Equal(ListChangedType.Reset, Assert.Single(changes));
        }

        [Fact]
        public void WorksheetReadsCellsOfAWrittenWorkbook()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
            using (var document = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook(new Sheets());
                var strings = workbookPart.AddNewPart<SharedStringTablePart>();
                strings.SharedStringTable = new SharedStringTable(new SharedStringItem(new Text("Speed")));
                // A1 holds shared-string index 0 ("Speed"), C1 is 1500 and B3 is 7; B1 and all of
                // row 2 are left out. The reader still counts 3 rows and 3 columns, indexes them
                // from zero as [row, column] and gives absent cells as "".
                var sheetData = new SheetData(
                    new Row(new Cell { CellReference = "A1", DataType = CellValues.SharedString, CellValue = new CellValue("0") },
                            new Cell { CellReference = "C1", CellValue = new CellValue("1500") }) { RowIndex = 1 },
                    new Row(new Cell { CellReference = "B3", CellValue = new CellValue("7") }) { RowIndex = 3 });
                var sheetPart = workbookPart.AddNewPart<WorksheetPart>();
                sheetPart.Worksheet = new Worksheet(sheetData);
                // The sheet is linked to its worksheet part through the relationship id, and its
                // name comes back as the worksheet name.
                workbookPart.Workbook.Sheets.Append(new Sheet { Id = workbookPart.GetIdOfPart(sheetPart), SheetId = 1, Name = "Parameters" });
            }

            using (var workbook = new XLSXProvider().ReadFile(path))
            {
                var sheet = workbook.Worksheets.Single();
                Assert.Equal("Parameters", sheet.Name);
                Assert.Equal(3, sheet.RowsCount);
                Assert.Equal(3, sheet.ColumnsCount);
                Assert.Equal("Speed", sheet[0, 0]);
                Assert.Equal("", sheet[0, 1]);
                Assert.Equal("1500", sheet[0, 2]);
                Assert.Equal("7", sheet[2, 1]);
            }
            File.Delete(path);
        }

        // A cell that Excel computed from a formula reads as its value.
        [Fact]
        public void WorksheetReadsTheValueOfAFormulaCell()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
            using (var document = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook(new Sheets());
                var sheetPart = workbookPart.AddNewPart<WorksheetPart>();
                sheetPart.Worksheet = new Worksheet(new SheetData(
                    new Row(new Cell { CellReference = "A1", CellValue = new CellValue("1500") },
                            new Cell(new CellFormula("A1*2"), new CellValue("3000")) { CellReference = "B1" }) { RowIndex = 1 }));
                workbookPart.Workbook.Sheets.Append(new Sheet { Id = workbookPart.GetIdOfPart(sheetPart), SheetId = 1, Name = "Parameters" });
            }

            using (var workbook = new XLSXProvider().ReadFile(path))
            {
                Assert.Equal("3000", workbook.Worksheets.Single()[0, 1]);
            }
            File.Delete(path);
        }

        public class Source { public int Number; }

        public class Target { public string Text; }

        /// <summary>
        /// The export lets Mapper find this resolver when it scans the assembly passed to it.
        /// </summary>
        [Export(typeof(IMappingResolver<Source, Target>))]
        public class SourceToTarget : MappingResolver<Source, Target>
        {
            public override void Map(Source sourceInstance, ref Target targetInstance)
            {
                // Worked case: Number 1500 with unit " rpm" gives "1500 rpm"; the unit comes from
                // the Properties set on the mapper.
                targetInstance.Text = sourceInstance.Number + (string)Properties["unit"];
            }
        }

        [Fact]
        public void MapperConvertsThroughTheResolverFoundInTheAssembly()
        {
            using (var mapper = new Mapper<Source, Target>(typeof(SourceToTarget).Assembly))
            {
                mapper.Properties["unit"] = " rpm";
                Assert.Equal("1500 rpm", mapper.ConvertFrom(new Source { Number = 1500 }).Text);
            }
        }
    }
}
