/*
 * Checks that what a component's configurator writes is read back unchanged. Reload serializes a
 * component into a StepsDefinition document with the configurator that WizardComponentFactory
 * gives for its type; Load wraps the saved element in a new StepsDefinition root, creates a new
 * component of the same type and has a new configurator fill it from that element. Each test sets
 * a few config values, round-trips the component and compares the values, and some start from
 * hand-written component XML given straight to Load. Several expect a saved form that differs from
 * the input, such as a normalized parameter address or unescaped condition text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Core.Lib.BaseClass;
using DRAVEVIO.DriveStartup.Components;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Components.Steps;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.Model.Configuration;
using Tests.Shared;
using Xunit;

namespace Components.Tests
{
    // What a component's configurator saves, a new instance reads back through the same configurator
    // (as the step designer saves a step and the designer and the wizard load it).
    public class ConfiguratorRoundTripTests
    {
        private static readonly XNamespace Ns = "http://tempuri.org/StepsDefinition.xsd";

        /// <summary>
        /// The configurator is built by reflection with two null arguments and an empty condition
        /// serializer list; the same object is used as IWizardComponentConfigurator to read and as
        /// IComponentSerializer to write.
        /// </summary>
        private static object Configurator(Type componentType) => Activator.CreateInstance(
            WizardComponentFactory.GetConfiguratorType(componentType), null, null, new IConditionSerializer[0]);

        private static IWizardComponent Load(Type type, string componentXml)
        {
            var xml = new XmlDocument();
            // The fragment sits under a root in Ns, so an element written without a prefix takes
            // that namespace too; FirstChild is then the component element.
            xml.LoadXml($"<StepsDefinition xmlns=\"{Ns}\">{componentXml}</StepsDefinition>");
            var read = (IWizardComponent)Activator.CreateInstance(type);
            ((IWizardComponentConfigurator)Configurator(type)).Configure(read, xml.DocumentElement.FirstChild);
            return read;
        }

        private static T Reload<T>(T component) where T : IWizardComponent
        {
            var document = new XDocument(new XElement(Ns + "StepsDefinition"));
            // The lambda given to Fake answers every call with a TypeDescription of the Type in
            // its first argument, named by that type's short name.
            var types = Fake<ITypeDescriptionProvider>.Of((name, args) => new TypeDescription((Type)args[0], ((Type)args[0]).Name, null));
            var saved = ((IComponentSerializer)Configurator(component.GetType())).Serialize(component, null, document, types);
            // The saved element is turned back into text and parsed again, so only what was
            // written to XML can come back.
            return (T)Load(component.GetType(), saved.ToString());
        }

        [Fact]
        public void Combo_box_keeps_its_possible_values()
        {
            var box = new DsComboBox();
            box.Config.PossibleValues.ValueAsObject = new List<EnumValue> { new EnumValue("1", "One"), new EnumValue("2", "Two") };

            var read = Reload(box).Config.PossibleValues.Value;

            // Each pair is compared as Value=Name text, so the order and both fields of every
            // entry count.
            Assert.Equal(new[] { "1=One", "2=Two" }, read.Select(v => v.Value + "=" + v.Name));
        }

        [Fact]
        public void Combo_box_reads_possible_values_given_as_an_expression()
        {
            var box = (DsComboBox)Load(typeof(DsComboBox), "<Component possibleValues=\"drive.enum_values\" />");

            // A possibleValues attribute is expected to be kept as an expression, not turned into
            // a list of values.
            Assert.Equal("drive.enum_values", box.Config.PossibleValues.Expression);
        }

        [Fact]
        public void Cfr_table_keeps_its_columns_and_wizard_columns()
        {
            var table = new DsCfrTable();
            table.Config.Columns.Add(new GridViewColumnConfig { Name = "A", Visible = false });
            // Every field of the wizard column differs from what a new column would likely have,
            // so a field dropped on saving shows up in the comparison.
            var result = new DCWizardGridViewColumnConfig { Name = "Result", DataBinding = "x.y", Type = DCWizardDataGridViewColumnType.DropDown, Enabled = false };
            result.PossibleValues.Add(new EnumValue("1", "Pass"));
            result.PossibleValues.Add(new EnumValue("0", "Fail"));
            table.Config.DCWizardColumns.Add(result);

            var read = Reload(table).Config;

            var column = Assert.Single(read.Columns);
            Assert.Equal(("A", false), (column.Name, column.Visible));
            var wizardColumn = Assert.Single(read.DCWizardColumns);
            // Joining the possible values as 1=Pass|0=Fail checks their order and content in one
            // element of the tuple.
            Assert.Equal(("Result", "x.y", DCWizardDataGridViewColumnType.DropDown, false, "1=Pass|0=Fail"),
                (wizardColumn.Name, wizardColumn.DataBinding, wizardColumn.Type, wizardColumn.Enabled,
                    string.Join("|", wizardColumn.PossibleValues.Select(v => v.Value + "=" + v.Name))));
        }

        [Fact]
        public void Config_param_combo_box_keeps_allow_unknown()
        {
            var box = new DsConfigParamComboBox();
            box.Config.AllowUnknown = true;

            Assert.True(Reload(box).Config.AllowUnknown);
        }

        [Theory]
        [InlineData(typeof(DsBitsEditor))]
        [InlineData(typeof(DsIntStatusControl))]
        public void Bit_components_keep_their_bit_descriptions(Type type)
        {
            var component = (IWizardComponent)Activator.CreateInstance(type);
            ((BitComponentConfig)component.Config).BitDescriptions.Add(new BitDescription(3, "Ready"));

            var bit = Assert.Single(((BitComponentConfig)Reload(component).Config).BitDescriptions);
            Assert.Equal((3, "Ready"), (bit.BitNumber, bit.Name));
        }

        [Fact]
        public void Hot_commissioning_test_keeps_its_parameter_settings()
        {
            var step = new HotCommissioningTest();
            step.Config.ParameterSettings.Add(new ParameterSetting { Address = "1.01.2", Value = "5" });

            var setting = Assert.Single(Reload(step).Config.ParameterSettings);
            // The address is written as 1.01.2 and expected back as 1.1.2, without the leading
            // zero, while the value comes back as the same text.
            Assert.Equal(("1.1.2", "5"), (setting.Address, setting.Value));
        }

        [Fact]
        public void Plot_keeps_its_start_and_stop_conditions_and_a_parameter_data_item()
        {
            // The conditions are given as XML escaped with &gt; and &lt; and are expected back in
            // Description with > and < restored.
            var plot = (DsPlot)Load(typeof(DsPlot), "<Component><StartConditions><Condition>speed &gt; 10</Condition></StartConditions>"
                + "<StopConditions><Condition>speed &lt; 5</Condition></StopConditions></Component>");
            // 1.01.2 is in parameter address form, unlike the plain name in the next test.
            plot.Config.DataItems.Add(new DataItemConfig { DataBinding = "1.01.2", DisplayName = "Speed" });

            var read = Reload(plot).Config;

            Assert.Equal("speed > 10", Assert.Single(read.StartConditions).Description);
            Assert.Equal("speed < 5", Assert.Single(read.StopConditions).Description);
            Assert.Equal("Speed", Assert.Single(read.DataItems).DisplayName);
        }

        // A data item bound to something that is not a parameter address is saved as it was typed.
        [Theory]
        [InlineData(typeof(DsPlot))]
        [InlineData(typeof(DsDataLoggerComponent))]
        public void Plot_components_keep_a_data_item_bound_to_a_name(Type type)
        {
            var component = (IWizardComponent)Activator.CreateInstance(type);
            ((PlotBasedComponentConfig)component.Config).DataItems.Add(new DataItemConfig { DataBinding = "Speed", DisplayName = "Speed" });

            // Speed is not a parameter address, and it must come back exactly as set.
            Assert.Equal("Speed", Assert.Single(((PlotBasedComponentConfig)Reload(component).Config).DataItems).DataBinding);
        }

        [Fact]
        public void New_date_picker_keeps_its_declared_format()
        {
            var read = Reload(new DsDatePicker()).Config;

            // Nothing is set before saving, so the Custom format and dd.MM.yyyy pattern that come
            // back are the ones a new date picker starts with.
            Assert.Equal((DateTimePickerFormat.Custom, "dd.MM.yyyy"), (read.Format, read.DateFormat));
        }

        // The writer leaves out a setting equal to its declared default, so what is read back is where the field starts.
        [Fact]
        public void Step_settings_set_to_their_declared_defaults_come_back()
        {
            var step = new CustomConfigParamStep();
            step.Config.ManualPage = -1;
            step.Config.RemoveEmptyColumns = true;

            var read = Reload(step).Config;

            Assert.Equal((-1, true), (read.ManualPage, read.RemoveEmptyColumns));
        }

        [Fact]
        public void Data_logger_keeps_its_trigger()
        {
            var logger = new DsDataLoggerComponent();
            // Every trigger field gets a value distinct from the others so that a mixed-up or lost
            // field is noticed.
            logger.Config.Triggers.Add(new DataLoggerTriggerComponentConfig
                { Hysteresis = 1.5f, Level = 2.5f, TimeLevel = 3, TriggerIndex = 2, Variable = "Par.1.1", Type = TriggerType.RisingEdge });

            var t = Assert.Single(Reload(logger).Config.Triggers);
            // 3u and (ushort)2 make the expected tuple's types match TimeLevel and TriggerIndex;
            // with plain int literals the two tuples would be of different types and would not
            // compare equal.
            Assert.Equal((1.5f, 2.5f, 3u, (ushort)2, "Par.1.1", TriggerType.RisingEdge), (t.Hysteresis, t.Level, t.TimeLevel, t.TriggerIndex, t.Variable, t.Type));
        }
    }
}
