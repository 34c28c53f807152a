/*
 * Checks that DataLoggerConfig drops duplicate, empty and null signals but keeps a repeated
 * trigger, and that Translate gives back the key when the Polish table has no text for it.
 */
using System.Globalization;
using System.Linq;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.Model.DataLogger;
using Xunit;

namespace FirstLayer.Tests
{
    public class ModelAndResourcesTests
    {
        [Fact]
        public void DataLoggerConfigTakesEachSignalOnceAndEveryTrigger()
        {
            var config = new DataLoggerConfig();
            var trigger = new DataLoggerTriggerConfig();
            // Five inputs give two signals: the second "1.01", the empty string and the null are
            // dropped.
            config.AddSignals(new[] { "1.01", "1.01", "", null, "1.02" });
            // Of three inputs only the null is dropped, so the same trigger counts twice.
            config.AddTriggers(new IDataLoggerTriggerConfig[] { trigger, null, trigger });

            Assert.Equal(new[] { "1.01", "1.02" }, config.GetSignals().Select(s => s.DataBinding));
            Assert.Equal(2, config.GetTriggers().Count);
        }

        [Fact]
        public void TranslatorShowsTheKeyWhereTheLanguageTableHasNoText()
        {
            Assert.Equal("NoSuchText", "NoSuchText".Translate(CultureInfo.GetCultureInfo("pl-PL")));
        }
    }
}
