using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using ConfigLoading;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.Import;
using Core.Modules.ParameterBrowser.ParameterSourceAdapters;
using Core.Utils;
using DCS880_Assistant.Model;
using DCTx80_Assistant.Model;
using Xunit;

namespace Assistants.Tests
{
    /// <summary>
    /// The assistants' shipped configurations against the demo drive: every list and entry a page reads
    /// is there, and each parameter it names is in the demo server's parameter file (Core's
    /// Resources/TestData), which is what Server.GetParameterSource gives the pages on a demo drive.
    /// </summary>
    [Collection("WorkingDirectory")]
    public sealed class ShippedConfigurationTests : IDisposable
    {
        private static readonly string Output = AppDomain.CurrentDomain.BaseDirectory;
        private readonly string previous = Directory.GetCurrentDirectory();
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public ShippedConfigurationTests()
        {
            Logger.Instance = new CustomLoggerLog4Net();
            // The DCS880 assistant reads Data under the working directory.
            Directory.CreateDirectory(Path.Combine(dir, "Data"));
            File.Copy(Path.Combine(Output, "Data", "DCS880-Assistant.xml"), Path.Combine(dir, "Data", "DCS880-Assistant.xml"));
            Directory.SetCurrentDirectory(dir);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(previous);
            Directory.Delete(dir, true);
        }

        // FakeOpcServerFromFile reads the parameter file with RepositoryViewModel.Load, whose ".drv" branch
        // is this (Load itself names a WPF type and does not run under Mono).
        private static IDriveParameterSource DemoParameters()
        {
            var data = new DriveWindowParameterFileReader().ReadParameterData(
                File.OpenText(Path.Combine(Output, "Resources", "TestData", "DemoParameters.drv")), "DemoParameters.drv");
            return new FileParameterSourceACSM1(data.ParameterGroupList, data.DriveProperties);
        }

        // The page sections are structs; their parameter, I/O and condition entries and lists must all be
        // present (a page that finds one missing closes the assistant). Returns every parameter named.
        private static IEnumerable<(int Group, int Index, string Path)> Entries(object section, string path)
        {
            foreach (var field in section.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(section);
                string at = path + "." + field.Name;
                if (field.FieldType.IsValueType && !field.FieldType.IsPrimitive)
                {
                    foreach (var e in Entries(value, at)) yield return e;
                    continue;
                }
                if (field.FieldType.IsPrimitive)
                {
                    continue;
                }
                Assert.True(value != null, at + " is missing");
                var items = value is IList list ? list.Cast<object>() : new[] { value };
                foreach (var item in items)
                {
                    switch (item)
                    {
                        case DCS880Parameter p:
                            yield return (p.Group, p.Index, at);
                            break;
                        case DCS880Condition c:
                            yield return (c.Parameter.Group, c.Parameter.Index, at);
                            break;
                        case DCS880IOParameter io:
                            Assert.NotEmpty(io.ConnectorPins);
                            foreach (var p in new[] { io.StatusParameter, io.SourceParameter }.Concat(io.AttachableParameters ?? new List<DCS880Parameter>()).Where(p => p != null))
                                yield return (p.Group, p.Index, at);
                            break;
                        default:
                            foreach (var e in Entries(item, at)) yield return e;
                            break;
                    }
                }
            }
        }

        [Fact]
        public void Dcs880_pages_find_their_parameters_on_the_demo_drive()
        {
            var parameters = new ConfigLoader().LoadConfig().Parameters;
            var source = DemoParameters();

            foreach (var (group, index, path) in Entries(parameters, "Parameters"))
            {
                Assert.True(source.GetParameterViewModel(group, index) != null, $"{path}: {group}.{index} is not on the demo drive");
            }
            // Counts the pages index into.
            Assert.Equal(3, parameters.StandardIO.StandardAnalogInputs.Count);
            Assert.Equal(2, parameters.StandardIO.StandardAnalogOutputs.Count);
            Assert.All(parameters.StandardIO.StandardRelayOutputs.Append(parameters.StandardIO.MainContactorCloseCommand), r => Assert.Equal(3, r.ConnectorPins.Count));
            Assert.Equal(7, parameters.SpeedController.FilterValuePairs.Count);
            Assert.True(parameters.SpeedController.FiltersParameters.Count >= 3);
            // The nameplate page's reset writes 96.15.
            Assert.NotNull(source.GetParameterViewModel(96, 15));
        }

        [Fact]
        public void DCTx80_pages_find_their_parameters_on_the_demo_drive()
        {
            DCTx80_Config data;
            // ConfigFileParser reads Configuration/DCTx80_XMLConfig.xml with this serializer (its messages
            // come from the WPF-typed localization).
            using (var reader = File.OpenText(Path.Combine(Output, "Configuration", "DCTx80_XMLConfig.xml")))
                data = (DCTx80_Config)new XmlSerializer(typeof(DCTx80_Config)).Deserialize(reader);
            var source = DemoParameters();

            var leg = Assert.Single(data.StartUp.LegControl);
            var named = data.GeneralSettings.GeneralParameters
                .Concat(data.GeneralSettings.SupplyConfiguration)
                .Concat(data.GeneralSettings.LoadConfiguration)
                .Concat(data.StartUp.ActualValues.SelectMany(a => a.Parameters))
                .Concat(new[] { leg.LegControlModeParameter, leg.LegCycleTimeParameter })
                .ToList();

            // TryLoadConfig refuses an empty general, supply, load or actual value list.
            Assert.NotEmpty(data.GeneralSettings.GeneralParameters);
            Assert.NotEmpty(data.GeneralSettings.SupplyConfiguration);
            Assert.NotEmpty(data.GeneralSettings.LoadConfiguration);
            Assert.All(data.StartUp.ActualValues, a => Assert.NotEmpty(a.Parameters));
            Assert.All(named, p => Assert.True(source.GetParameterViewModel(p.Group, p.Index) != null, $"{p.Group}.{p.Index} is not on the demo drive"));
        }
    }
}
