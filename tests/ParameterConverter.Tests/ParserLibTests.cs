/*
 * Checks how ParserLib reads old drive parameter files. Dwp is an ACS800 file in DriveWindow's
 * text layout with two groups and three parameters, and ConversionTests reuses it. Each test
 * instance works in its own temp folder, which Dispose deletes. The first test offers the file to
 * every parser from ParserFactory, expects exactly one to accept it, inspects what that parser
 * read, and checks that other files are refused. The second test checks how DwpACS550Parser maps
 * negative values onto a parameter's value names or resets them.
 */
using System;
using System.IO;
using System.Linq;
using Core.Lib.BaseClass;
using ParserLib;
using Xunit;

namespace ParameterConverter.Tests
{
    public class ParserLibTests : IDisposable
    {
        // An old drive's parameter file as DriveWindow saves it (.dwp): two groups, three parameters, 11.2 a selection.
        public const string Dwp = "[DriveWindow 2.0 Properties]\nEndOfDataChain\nControlBoard\n<ProductFamily>;;;ACS800\n"
            + "<SystemSoftwareVersion>;;;ASXR7360\nEndOfDataChain\nGroup;10:Start\n"
            + "Par:Speed;<ParameterPrefix>.10.1;0;750;0;1500;\nEndOfDataChain\nGroup;11:Control\n"
            + "Par:Place;<ParameterPrefix>.11.2;0;1;0;2;Local\tRemote\tAuto\nPar:Ramp;<ParameterPrefix>.11.3;0;5;0;100;\nEndOfDataChain\n";

        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each instance's folder name is
        /// unique.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "ParserLibTests" + Guid.NewGuid().ToString("N"));

        public ParserLibTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Returns the full path so it can go straight to a parser.
        /// </summary>
        string Write(string name, string text)
        {
            string file = Path.Combine(dir, name);
            File.WriteAllText(file, text);
            return file;
        }

        [Fact]
        public void DwpFileIsReadByItsDriveTypesParserAndRefusedByOthers()
        {
            string file = Write("old.dwp", Dwp);

            // ParameterFileParser.CheckVersion: every drive type's parser in turn.
            var found = Enumerable.Range(0, ParserFactory.SupportedDriveTypesCount + 1).Select(ParserFactory.Get)
                .Where(p => p.HasFoundInformation(file)).ToList();

            // The range runs from 0 through SupportedDriveTypesCount inclusive. Assert.Single
            // fails if no parser or more than one accepts the file, and returns the one that did.
            var parser = Assert.Single(found);
            Assert.Equal("ACS800", parser.ProductVersion);
            Assert.Equal("ASXR7360", parser.SoftwareVersion);
            Assert.False(parser.IsFromDriveComposer);
            // Groups come back in file order, 10 then 11.
            Assert.Equal(new[] { 10, 11 }, parser.DriveData.ParameterGroupList.Select(g => g.Index));
            // Index 1 is group 11 and its first parameter is Place. It reads with value 1 and type
            // Double even though it carries value names.
            var place = (DriveParameter)parser.DriveData.ParameterGroupList[1].ParameterList[0].Parameter;
            Assert.Equal(new object[] { 11, 2, "Place", 1d, DriveParameterType.Double }, new object[] { place.Group, place.Index, place.Name, place.Value, place.Type });
            // The tab-separated names after the last field become ValueNames in the same order.
            Assert.Equal(new[] { "Local", "Remote", "Auto" }, place.ValueNames.Select(v => v.Name));

            // A file of another kind (a target parameter file, text, a missing file) is refused without a throw.
            string other = Write("target.dcparams", "<?xml version=\"1.0\"?><ParameterFileContent />");
            // Only the parsers at 0 and 1 are asked here. A missing file must give false rather
            // than an exception.
            Assert.All(new[] { other, Write("notes.dwp", "no parameters"), Path.Combine(dir, "missing.dwp") },
                f => Assert.False(ParserFactory.Get(0).HasFoundInformation(f) || ParserFactory.Get(1).HasFoundInformation(f)));
        }

        [Fact]
        public void Acs550NegativeIndexReadsAsItsSelectionOrResetsToZero()
        {
            // Each name's value is its position, so None is 0, DI1 is 1 and DI2 is 2.
            var items = new[] { "None", "DI1", "DI2" }.Select((n, i) => new ValueListItem { Name = n, Value = (uint)i }).ToList();
            var inverted = new DriveParameter { Group = 10, Index = 3, Value = -2d, ValueNames = items };
            var unknown = new DriveParameter { Group = 10, Index = 4, Value = -7d, ValueNames = items };

            // The call returns null. Value -2 becomes 2, matching DI2, while -7 stays as it is
            // because no item has value 7.
            Assert.Null(DwpACS550Parser.ACS550_UpdateSourceParamIndexforNegativeIndex("ACS580", inverted, null));
            DwpACS550Parser.ACS550_UpdateSourceParamIndexforNegativeIndex("ACS580", unknown, null);
            Assert.Equal(new object[] { 2d, -7d }, new[] { inverted.Value, unknown.Value });

            // The unmatched -7 is reset: the call returns 0 and the value becomes 0.
            Assert.Equal(0, DwpACS550Parser.ACS550_ResetNegativeIndexParam(unknown, null));
            Assert.Equal(0d, unknown.Value);
            // A value that is no negative index, or a parameter without value names, is left as it is.
            var speed = new DriveParameter { Value = -1500d, ValueNames = new System.Collections.Generic.List<ValueListItem>() };
            // With empty value names nothing is reset, the second argument "r" is returned as
            // given, and the value stays -1500.
            Assert.Equal("r", DwpACS550Parser.ACS550_ResetNegativeIndexParam(speed, "r"));
            Assert.Equal(-1500d, speed.Value);
        }
    }
}
