using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DRAVEVIO.DriveStartup.Components;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.Model.Configuration;
using Xunit;

namespace Components.Tests
{
    public class CfrTableStepFileTests
    {
        private class Types : ITypeDescriptionProvider
        {
            public TypeDescription GetTypeDescription(Type type) => new TypeDescription(type, type.Name, "Component");
        }

        // A CFR table's columns and wizard columns, saved by its configurator and opened again by
        // the same configurator, come back whole.
        [Fact]
        public void ColumnsAndWizardColumnsSurviveSaveAndOpen()
        {
            var table = new DsCfrTable();
            table.Config.Columns.Add(new GridViewColumnConfig { Name = "A", Visible = false });
            var result = new DCWizardGridViewColumnConfig { Name = "Result", DataBinding = "x.y", Type = DCWizardDataGridViewColumnType.DropDown, Enabled = false };
            result.PossibleValues.Add(new EnumValue("1", "Pass"));
            result.PossibleValues.Add(new EnumValue("0", "Fail"));
            table.Config.DCWizardColumns.Add(result);
            var configurator = new DsCfrDataGridViewConfigurator(null, null, Enumerable.Empty<IConditionSerializer>());

            var document = new XDocument(new XElement(XNamespace.Get("http://tempuri.org/StepsDefinition.xsd") + "StepsDefinition"));
            document.Root.Add(configurator.Serialize(table, document.Root, document, new Types()));
            var file = new XmlDocument();
            file.LoadXml(document.ToString());
            var opened = new DsCfrTable();
            configurator.Configure(opened, file.DocumentElement.FirstChild);

            var column = Assert.Single(opened.Config.Columns);
            Assert.Equal("A/False", column.Name + "/" + column.Visible);
            var wizardColumn = Assert.Single(opened.Config.DCWizardColumns);
            Assert.Equal("Result/x.y/DropDown/False/1=Pass|0=Fail",
                string.Join("/", wizardColumn.Name, wizardColumn.DataBinding, wizardColumn.Type, wizardColumn.Enabled,
                    string.Join("|", wizardColumn.PossibleValues.Select(v => v.Value + "=" + v.Name))));
        }
    }
}
