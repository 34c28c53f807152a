/*
 * Calls Core's static formatters, the language file builder, the script runner and the analytics
 * property factory directly, with fakes from Tests.Shared for the logger, the parameter and the
 * parameter source.
 */
using System;
using System.Threading.Tasks;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Utils;
using Core.Utils.DriveLangTools;
using Core.Utils.Scripting;
using Tests.Shared;
using Xunit;

namespace Core.Tests
{
    /// <summary>Core's utilities as the parameter browser and the offline drive call them.</summary>
    public class UtilsTests
    {
        [Fact]
        public void BinaryAndHexValuesArePaddedToWholeGroups()
        {
            // Binary text is padded to whole groups of four digits (5 gives 0101), and hex text to
            // four digits (0x1F gives 001f).
            Assert.Equal("0101", ParameterValueDisplayConverter.FormatBinaryNumber(5));
            Assert.Equal("001f", ParameterValueDisplayConverter.FormatHexNumber(0x1F));
        }

        [Fact]
        public void LanguageFileHeaderPointsAtTheTypedGroupTable()
        {
            var file = new LangENU_PAN(Fake<ICustomLogger>.Of((n, a) => null));
            file.AddLangItem(0x01000001UL, "a");
            file.AddLangItem(0x01000002UL, "b");
            file.AddLangItem(0x0000000201000003UL, "c");

            byte[] bytes = file.CreateENU_PAN();

            // The 58-byte header, then one 8-byte group entry per untyped text.
            Assert.Equal(58 + 2 * 8, BitConverter.ToUInt16(bytes, 28));
        }

        [Fact]
        public async Task ScriptWritingToAParameterItCannotSetEnds()
        {
            // The wrapped fake answers every call with null, and the source hands out this one
            // view model for any lookup.
            var parameter = new ScriptedParameter(Fake<IDriveParameter>.Of((n, a) => null));
            var source = Fake<IDriveParameterSource>.Of((n, a) => n == nameof(IDriveParameterSource.GetParameterViewModel) ? parameter : null);
            var scripting = new NoteroScripting(source);
            string result = null;

            // The script runs on its own task, so a script that never ends fails the test after
            // ten seconds instead of blocking it.
            var run = Task.Run(() => scripting.RunScript("(#val:[1.2:5])", out result));

            Assert.True(await Task.WhenAny(run, Task.Delay(TimeSpan.FromSeconds(10))) == run, "the script does not end");
            Assert.Equal(" ", result);
        }

        [Fact]
        public void UsageAnalyticsRecordsANameUnderItsOwnKey()
        {
            var entry = Assert.Single(new Core.Utils.UsageAnalytics.ApplicationInsightPropertiesFactory().GetNameProperty("Print"));

            Assert.Equal("Print", entry.Value);
            Assert.Equal("Name", entry.Key);
        }

        /// <summary>
        /// Minimal concrete view model around a fake parameter; both pointer factories return null.
        /// </summary>
        private sealed class ScriptedParameter : ParameterViewModel
        {
            public ScriptedParameter(IDriveParameter parameter) : base(parameter) { }

            public override BitPointer NewParameterPointer() => null;

            public override BitPointer NewParameterPointer(uint value) => null;
        }
    }
}
