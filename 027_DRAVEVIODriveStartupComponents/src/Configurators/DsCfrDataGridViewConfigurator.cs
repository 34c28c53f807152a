/*
 * Converts a CFR table component's column configuration to and from XML for the wizard engine.
 * Serialize adds a Columns element to the node written by the base class. That element holds one
 * Column per plain column and one DCWizardColumn per wizard column, and drop-down wizard columns
 * carry nested PossibleValues elements. ConfigureFromXml reverses this through the base
 * FillCollection, with ReadDCWizardColumnConfig and ReadEnumValue rebuilding the possible values.
 * Both directions call the base implementation first and then only add to what it produced.
 */
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Extensions;
using DRAVEVIO.Model.Configuration;

namespace DRAVEVIO.DriveStartup.Components.Configurators
{
    public class DsCfrDataGridViewConfigurator : DsComponentConfigurator<DsCfrTable>
    {
        /// <summary>
        /// Only forwards the expression evaluator, logger manager and condition serializers to the
        /// base configurator.
        /// </summary>
        public DsCfrDataGridViewConfigurator(IExpressionEvaluator expressionEvaluator, IDSLoggerManager loggerManager, IEnumerable<IConditionSerializer> conditionsSerializers)
            : base(expressionEvaluator, loggerManager, conditionsSerializers)
        {
        }

        /// <summary>
        /// Serializes a DataGridView component to XML
        /// </summary>
        public override XElement Serialize(IWizardComponent component, XElement parent, XDocument document, ITypeDescriptionProvider typeDescriptionProvider)
        {
            // The base class produces the component element, and this method appends to that same
            // node before returning it.
            var node = base.Serialize(component, parent, document, typeDescriptionProvider);

            // Child elements reuse the namespace of the document's root element, so the document
            // must already have a root.
            XNamespace elementNamespace = document.Root.Name.Namespace;
            // If the config is null or of another type, the node is returned exactly as the base
            // class wrote it.
            var config = component.Config as DsCfrTableConfig;
            if (config != null)
            {
                IList<XElement> wizardColumns = CreateGridViewPossibleValuesElement(config, elementNamespace);
                // The Columns element, which holds the columns and the wizard columns, is written
                // only when at least one of them exists.
                if (config.Columns.Any() || wizardColumns != null)
                {
                    // With two columns and one wizard column, Columns gets two Column children
                    // followed by one DCWizardColumn; a null wizardColumns list is ignored by the
                    // XElement constructor.
                    node.Add(new XElement(elementNamespace + "Columns",
                        config.Columns.Select(column => new XElement(elementNamespace + "Column",
                                                                     new XAttribute("Name", column.Name),
                                                                     new XAttribute("Visible", column.Visible))),
                        wizardColumns));
                }
            }

            return node;
        }

        /// <summary>
        /// Sets grid view component as configured in XML
        /// </summary>
        protected override void ConfigureFromXml(IWizardComponent component, XmlNode xComponent)
        {
            // The base call reads the settings shared by all components before the column lists
            // are filled.
            base.ConfigureFromXml(component, xComponent);

            DsCfrTable gridViewComponent = (DsCfrTable)component;

            // FillCollection receives each Columns/Column node together with a factory that
            // creates one new GridViewColumnConfig per node.
            this.FillCollection(gridViewComponent.Config.Columns, xComponent.SelectNodes("ns:Columns/ns:Column", this.NamespaceManager), x => new GridViewColumnConfig());
            // DCWizardColumn nodes go through ReadDCWizardColumnConfig, which also rebuilds their
            // possible values.
            this.FillCollection(gridViewComponent.Config.DCWizardColumns, xComponent.SelectNodes("ns:Columns/ns:DCWizardColumn", this.NamespaceManager), this.ReadDCWizardColumnConfig);
        }
        /// <summary>
        /// Creates the wizard column configuration elements.
        /// </summary>
        /// <param name="column">The grid view configuration.</param>
        /// <param name="elementNamespace">The element namespace.</param>
        private static IList<XElement> CreateGridViewPossibleValuesElement(object column, XNamespace elementNamespace)
        {
            // The parameter is an object cast to DataGridViewConfig, so a config of an unrelated
            // type throws InvalidCastException. Null is returned instead of an empty list so that
            // Serialize can test for it.
            if (column == null)
            {
                return null;
            }
            var values = ((DataGridViewConfig)column).DCWizardColumns;
            if (values == null)
            {
                return null;
            }
            // An empty list yields no wizard column elements at all.
            if (((DataGridViewConfig) column).DCWizardColumns.Count == 0)
            {
                return null;
            }

            IList<XElement> valuesConfig = new List<XElement>();
            foreach (var enumValue in ((DataGridViewConfig)column).DCWizardColumns)
            {
                // Null entries are skipped, so the list can be shorter than DCWizardColumns, or
                // empty but not null if every entry is null.
                if (enumValue != null)
                {
                    // CreateGridViewRangesElement may return null; the XElement constructor
                    // ignores that, so the DCWizardColumn element is written without ranges.
                    valuesConfig.Add(new XElement(elementNamespace + "DCWizardColumn", new XAttribute("Name", enumValue.Name),
                                                 new XAttribute("DataBinding", enumValue.DataBinding),
                                                 new XAttribute("Type", enumValue.Type),
                                                 new XAttribute("Enabled", enumValue.Enabled),
                                                 CreateGridViewRangesElement(enumValue, elementNamespace)));
                }

            }

            return valuesConfig;
        }

        
        /// <summary>
        /// Creates the values range configuration elements.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="elementNamespace">The element namespace.</param>
        private static IList<XElement> CreateGridViewRangesElement(object column, XNamespace elementNamespace)
        {
            // Null is returned when the column is null, has no PossibleValues, or is not a
            // DropDown column, so only drop-down columns write possible values.
            if (column == null)
            {
                return null;
            }
            ObservableCollection<DriveStartup.DriveConnectivity.Api.Parameters.EnumValue> range = null;
            if (((DCWizardGridViewColumnConfig)column) != null)
            {
                range = ((DCWizardGridViewColumnConfig)column).PossibleValues;
            }
            if (range == null)
            {
                return null;
            }
            if (((DCWizardGridViewColumnConfig) column).Type != DCWizardDataGridViewColumnType.DropDown)
            {
                return null;
            }

            IList<XElement> possibleValuesConfig = new List<XElement>();
            foreach (var possibleValue in ((DCWizardGridViewColumnConfig)column).PossibleValues)
            {
                // Entries with a null or empty name or value are dropped; for example, values
                // {Name A, Value "1"}, {Name B, Value ""} and a null entry yield one element, for
                // A.
                string possibleValueName = (possibleValue != null) ? possibleValue.Name : null;
                if (string.IsNullOrEmpty(possibleValueName))
                {
                    continue;
                }

                string possibleValuedefault = (possibleValue != null) ? possibleValue.Value : null;
                if (string.IsNullOrEmpty(possibleValuedefault))
                {
                    continue;
                }

                // Each element stores Value in a Type attribute and Name as its text; for example,
                // Name "Fast" with Value "3" becomes <PossibleValues
                // Type="3">Fast</PossibleValues>.
                possibleValuesConfig.Add(new XElement(elementNamespace + "PossibleValues", new object[]
                        {
                            new XAttribute("Type", possibleValue.Value),
                            possibleValue.Name
                        }));
            }

            // The elements become direct children of the column element, as ReadDCWizardColumnConfig
            // reads them.
            return possibleValuesConfig;
        }

        /// <summary>
        /// Creates a new column config and fills its PossibleValues collection from the node's
        /// PossibleValues children through ReadEnumValue.
        /// </summary>
        private DCWizardGridViewColumnConfig ReadDCWizardColumnConfig(XmlNode c)
        {
            var fields = new DCWizardGridViewColumnConfig();
            this.FillCollection(fields.PossibleValues, c.SelectNodes("ns:PossibleValues", this.NamespaceManager), ReadEnumValue);
            return fields;
        }
        /// <summary>
        /// Reads the enum value from the node
        /// </summary>
        /// <param name="c">The node.</param>
        private static EnumValue ReadEnumValue(XmlNode c)
        {
            if (c == null)
            {
                return null;
            }
            string typeName = null;
            // When the Type attribute exists, its text goes to the EnumValue constructor and the
            // element text becomes Name, so "3" and "Fast" from the example above come back in
            // that pairing. Without the attribute, the constructor receives the element text
            // alone.
            if (c.GetAttributeValue("Type", out typeName))
            {
                return new EnumValue(typeName) { Name = c.InnerText};

            }
            return new EnumValue(c.InnerText);
        }
    }
}
