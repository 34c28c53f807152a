namespace DRAVEVIO.DriveStartup.Components.Configurators
{
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using DRAVEVIO.DriveStartup.Controls.Api;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Ordering;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.Components.Configs;
using global::Core.Lib.Extensions;

/// <summary>
/// Defines the <see cref="DsPlotConfigurator" />.
/// </summary>
public class DsPlotConfigurator : XmlWizardComponentConfigurator<DsPlot>
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="DsPlotConfigurator"/> class.
    /// </summary>
    /// <param name="expressionEvaluator">The expressionEvaluator<see cref="IExpressionEvaluator"/>.</param>
    /// <param name="loggerManager">The loggerManager<see cref="IDSLoggerManager"/>.</param>
    /// <param name="conditionsSerializers">The conditionsSerializers<see cref="IEnumerable{IConditionSerializer}"/>.</param>
    public DsPlotConfigurator(IExpressionEvaluator expressionEvaluator, IDSLoggerManager loggerManager, IEnumerable<IConditionSerializer> conditionsSerializers)
        : base(expressionEvaluator, loggerManager, conditionsSerializers)
    { }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Adds the available English translations for all the data items that represents Wizard parameters.
    /// </summary>
    /// <param name="component">The <see cref="IWizardComponent"/>. For the DsPlot type, an <see cref="IWizardComponent.Config"/> instance must exist.</param>
    public virtual void AddDataItemsEnglishTranslations(IWizardComponent component)
    {
        ParameterAddress address = null;
        foreach (DataItemConfig dataItem in ((DsPlot)component).Config.DataItems)
        {
            // Only items whose binding parses as a parameter address get a translation; other
            // bindings are skipped silently.
            if (!ParameterAddress.TryParse(dataItem.DataBinding, out address))
            {
                continue;
            }

            // The parameter-derived key lets the display name be looked up as the English text for
            // that parameter and bit, so items bound to the same parameter and bit share one key.
            component.Config.AddOrUpdateTranslation(component, dataItem.DisplayName, this.getDataItemTranslationKey(address, dataItem), "ENGLISH", false);
        }
    }

    /// <inheritdoc/>
    public override XElement Serialize(IWizardComponent component, XElement parent, XDocument document, ITypeDescriptionProvider typeDescriptionProvider)
    {
        XElement xComponent = base.Serialize(component, parent, document, typeDescriptionProvider);

        // Child elements take the document root's namespace so they match the rest of the step
        // XML.
        XNamespace ns = document.Root.Name.Namespace;

        // With no data items, no DataItems element is written at all, rather than an empty one.
        if (((DsPlot)component).Config.DataItems.Any())
        {
            List<XElement> dataItemCollection = new List<XElement>();

            foreach (DataItemConfig item in ((DsPlot)component).Config.DataItems)
            {
                XElement xDataItem = this.serializeDataItem(item, ns);
                // A null item is left out of the collection instead of adding an empty element.
                if (xDataItem == null)
                {
                    continue;
                }

                dataItemCollection.Add(xDataItem);
            }

            xComponent.Add(new XElement(ns + DRAVEVIO.DriveStartup.Components.Constants.EElements.DataItems, dataItemCollection));
        }

        // The start and stop conditions are written as the reader takes them: each expression as
        // the text of a Condition element.
        if (((DsPlot)component).Config.StartConditions.Any())
        {
            xComponent.Add(new XElement(ns + "StartConditions", ((DsPlot)component).Config.StartConditions.Select(c => new XElement(ns + "Condition", ((MonitoringCondtion)c).Expression))));
        }

        if (((DsPlot)component).Config.StopConditions.Any())
        {
            xComponent.Add(new XElement(ns + "StopConditions", ((DsPlot)component).Config.StopConditions.Select(c => new XElement(ns + "Condition", ((MonitoringCondtion)c).Expression))));
        }

        return xComponent;
    }

    /// <inheritdoc/>
    protected override void ConfigureFromXml(IWizardComponent component, XmlNode xComponent)
    {
        base.ConfigureFromXml(component, xComponent);

        this.FillCollection(((DsPlot)component).Config.DataItems, xComponent.SelectNodes(DRAVEVIO.DriveStartup.Components.Constants.EElements.DataItemOnDemandConfig, this.NamespaceManager), (n) => new DataItemConfig());

        this.FillCollection(((DsPlot)component).Config.StartConditions, xComponent.SelectNodes(DRAVEVIO.DriveStartup.Components.Constants.EElements.StartConditionsElm, this.NamespaceManager), (c) =>
        {
            // The condition's own expression text doubles as its description.
            MonitoringCondtion condition = new MonitoringCondtion(c.InnerText, this.ExpressionEvaluator);
            condition.Description = condition.Expression;
            return condition;
        });

        this.FillCollection(((DsPlot)component).Config.StopConditions, xComponent.SelectNodes(DRAVEVIO.DriveStartup.Components.Constants.EElements.StopConditionsElm, this.NamespaceManager), (c) =>
        {
            MonitoringCondtion condition = new MonitoringCondtion(c.InnerText, this.ExpressionEvaluator);
            condition.Description = condition.Expression;
            return condition;
        });

        // Runs after the data items are filled, since it reads the collection populated above.
        this.AddDataItemsEnglishTranslations(component);
    }

    /// <summary>
    /// Builds the translation key of a data item from its parameter address and, when set, its bit.
    /// </summary>
    /// <param name="address">The parameter address the data item is bound to.</param>
    /// <param name="dataItem">The DataItemConfig containing the data item settings.</param>
    /// <returns>The translation key of the data item.</returns>
    private string getDataItemTranslationKey(ParameterAddress address, DataItemConfig dataItem)
    {
        // A negative Bit means the item has no bit, so the key is the identifier form alone; a Bit
        // of 3 appends "3" directly, with no separator.
        string bitSuffix = dataItem.Bit < 0 ? string.Empty : string.Format("{0}", dataItem.Bit);
        return string.Format("{0}{1}", address.IdentifierForm, bitSuffix);
    }

    /// <summary>
    /// Serializes the individual data items of DsPlot component's Data Items collection.
    /// </summary>
    /// <param name="dataItem">The DataItemConfig containing the data item settings.</param>
    /// <param name="ns">The XNamespace used for the component's xml node.</param>
    /// <returns>An XElement object containing the serialized data item.</returns>
    private XElement serializeDataItem(DataItemConfig dataItem, XNamespace ns)
    {
        if (dataItem == null || ns == null)
        {
            return null;
        }

        XElement xDataItem = new XElement(ns + DRAVEVIO.DriveStartup.Components.Constants.EElements.DataItem);
        // Properties are written in their ordering sequence so the attribute order in the XML is
        // stable.
        PropertyDescriptorCollection properties = OrderingHelper.GetPropertiesOrdered(dataItem, int.MaxValue);

        foreach (PropertyDescriptor p in properties)
        {
            if (!this.ShouldSerializeProperty(dataItem, p))
            {
                continue;
            }

            if (p.Name == nameof(DataItemConfig.DataBinding))
            {
                // The binding is re-parsed and written in the unified two-digit form, so the saved
                // text can differ from the text that was read. A binding that does not parse is
                // written as it was read.
                ParameterAddress address;
                xDataItem.SetAttributeValue(p.Name.ToLowerCamelCase(), ParameterAddress.TryParse(dataItem.DataBinding, out address) ? (object)address.ToUnifiedTwoDigitForm() : (object)(dataItem.DataBinding ?? string.Empty));
            }
            else
            {
                // A null property value is written as an empty attribute rather than dropping the
                // attribute.
                xDataItem.SetAttributeValue(p.Name.ToLowerCamelCase(), p.GetValue(dataItem) ?? string.Empty);
            }
        }

        return xDataItem;
    }
    #endregion Methods
}
}
