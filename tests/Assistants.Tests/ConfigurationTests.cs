/*
 * Checks how the DCS880 and DCTx80 assistants read their XML configuration, from good files and
 * from bad ones. The DCS880 tests write Data/DCS880-Assistant.xml into a temporary directory that
 * the constructor makes current, then load it through ConfigLoader; a bad or missing file must
 * throw and leave no parameters behind. The DCTx80 tests skip the parser and deserialize XML
 * strings with the same XmlSerializer, through Read. Every test shares the process-wide current
 * directory, and xUnit runs the tests of one collection one after the other, so tests here and in
 * ShippedConfigurationTests do not change it under each other.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using ConfigLoading;
using DCTx80_Assistant.Model;
using Xunit;

namespace Assistants.Tests
{
    /// <summary>
    /// Each assistant reads its configuration file relative to the working directory, so every test
    /// runs in a fresh one.
    /// </summary>
    [Collection("WorkingDirectory")]
    public class ConfigurationTests : IDisposable
    {
        /// <summary>
        /// Captured before the constructor body runs, so it holds the directory that was current
        /// before the test; Dispose returns to it first, because a directory that is still current
        /// may refuse to be deleted.
        /// </summary>
        private readonly string previous = Directory.GetCurrentDirectory();
        /// <summary>
        /// A GUID name gives each test instance its own directory, so files written by one test are
        /// not seen by the next.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public ConfigurationTests()
        {
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(previous);
            // Recursive delete also removes the Data folder and the files the test wrote into it.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The folder is relative and so lands under dir; CreateDirectory does nothing when the
        /// folder already exists.
        /// </summary>
        private static void Write(string folder, string file, string xml)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, file), xml);
        }


        [Fact]
        public void Dcs880_reads_its_parameters()
        {
            // A minimal file: one nameplate general parameter 99.2 that allows arbitrary values,
            // and a main contactor close command DI1 on pin X6:1; every other section is left out.
            Write("Data", "DCS880-Assistant.xml",
                "<Config><Parameters><NamePlateData><GeneralParameters><Parameter><Group>99</Group><Index>2</Index>" +
                "<AllowArbitraryValues>true</AllowArbitraryValues></Parameter></GeneralParameters></NamePlateData>" +
                "<StandardIO><MainContactorCloseCommand><Id>DI1</Id><ConnectorPins><Pin>X6:1</Pin></ConnectorPins>" +
                "</MainContactorCloseCommand></StandardIO></Parameters></Config>");

            var loader = new ConfigLoader();
            var parameters = loader.LoadConfig().Parameters;

            var p = Assert.Single(parameters.NamePlateData.GeneralParameters);
            // Comparing tuples checks group, index and flag in one assertion; the failure message
            // shows both tuples.
            Assert.Equal((99, 2, true), (p.Group, p.Index, p.AllowArbitraryValues));
            Assert.Equal("X6:1", Assert.Single(parameters.StandardIO.MainContactorCloseCommand.ConnectorPins));
            // GetConfig after LoadConfig must return the same loaded content, so the loader keeps
            // what it read.
            Assert.Equal("DI1", loader.GetConfig().Parameters.StandardIO.MainContactorCloseCommand.Id);
        }

        /// <summary>
        /// null writes no file at all; the XML gives Group the text x, which cannot be read as a
        /// number, so deserialization fails.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("<Config><Parameters><GeneralPurposeParameters><AutotuningParameter><Group>x</Group></AutotuningParameter></GeneralPurposeParameters></Parameters></Config>")]
        public void Dcs880_missing_or_bad_file_fails_and_keeps_no_config(string xml)
        {
            if (xml != null) Write("Data", "DCS880-Assistant.xml", xml);
            var loader = new ConfigLoader();

            // The message names the file through the localization, a WPF type under Mono: only the failure is checked.
            Assert.ThrowsAny<Exception>(() => loader.LoadConfig());
            // After the failure GetConfig must still return a config, and AutotuningParameter in
            // it stays null: nothing read from the bad file is kept.
            Assert.Null(loader.GetConfig().Parameters.GeneralPurposeParameters.AutotuningParameter);
        }

        // ConfigFileParser reads with this serializer; its messages come from the localization (a WPF type), so
        // the tests read the file the same way without it.
        private static DCTx80_Config Read(string xml)
        {
            using (var reader = new StringReader(xml))
                return (DCTx80_Config)new XmlSerializer(typeof(DCTx80_Config)).Deserialize(reader);
        }

        [Fact]
        public void DCTx80_reads_leg_control_and_actual_values()
        {
            // Traced: one actual value group named U with parameter 1.7, and one leg control group
            // with a cycle time disabling entry of index 2 and a mode parameter 99.6 that shows
            // selection item 1; LegCycleTimeParameter is not in the XML.
            var data = Read(
                "<Config><StartUp><ActualValues><ActualValueParameterGroup><NameOfCollection>U</NameOfCollection><Parameters>" +
                "<Parameter><Group>1</Group><Index>7</Index></Parameter></Parameters></ActualValueParameterGroup></ActualValues>" +
                "<LegControl><LegControlParameterGroup><CycleTimeDisabling><DisableCycleTime><Index>2</Index></DisableCycleTime></CycleTimeDisabling>" +
                "<LegControlModeParameter><Group>99</Group><Index>6</Index><VisibleSelectionListItems><VisibleItem><Index>1</Index></VisibleItem>" +
                "</VisibleSelectionListItems></LegControlModeParameter></LegControlParameterGroup></LegControl></StartUp></Config>");

            var values = Assert.Single(data.StartUp.ActualValues);
            Assert.Equal(("U", 7), (values.NameOfCollection, Assert.Single(values.Parameters).Index));
            var leg = Assert.Single(data.StartUp.LegControl);
            Assert.Equal(2, Assert.Single(leg.CycleTimeDisabling).Index);
            Assert.Equal(1, Assert.Single(leg.LegControlModeParameter.VisibleSelectionListItems).Index);
            // An element left out of the XML leaves its member null, not an empty object.
            Assert.Null(leg.LegCycleTimeParameter);
        }

        /// <summary>
        /// The first case puts the text four where an integer Index is expected; the second names
        /// the root after the type, while the serializer expects Config.
        /// </summary>
        [Theory]
        [InlineData("<Config><GeneralSettings><GeneralParameters><Parameter><Index>four</Index></Parameter></GeneralParameters></GeneralSettings></Config>")]
        [InlineData("<DCTx80_Config />")]
        public void DCTx80_bad_entry_or_root_is_refused(string xml)
        {
            // XmlSerializer reports both kinds of error as InvalidOperationException, so Throws
            // can demand that exact type.
            Assert.Throws<InvalidOperationException>(() => Read(xml));
        }
    }
}
