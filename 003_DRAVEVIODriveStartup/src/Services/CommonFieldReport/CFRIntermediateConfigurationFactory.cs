/*
 * Serializes a configuration and its selection lists into one XML string. Create builds a fresh
 * XmlDocument rooted at ConfigurationItems. It turns each configuration item into an element
 * through CreateConfigurationItemNode and fills it through FillConfigurationItemNode. If lists are
 * given, it then nests a SelectionLists element under the same root, with one child per list and
 * one grandchild per list item. Items, lists or list items whose names yield an empty element name
 * are skipped instead of raising an error.
 */
using System;
using System.Xml;
using DRAVEVIO.DriveStartup.Extensions;
using DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.SelectionLists;

namespace DRAVEVIO.DriveStartup.Services.CommonFieldReport
{
    public class CFRIntermediateConfigurationFactory : ICFRIntermediateConfigurationFactory
    {
        public const string RootElementName = "CFRIntermediateConfiguration";
        public const string ListsElementName = "SelectionLists";
        /// <summary>
        /// Used here only as an argument to TryParseToXML when an item's value is tried as XML.
        /// </summary>
        private readonly IDSLoggerManager _logger;

        public CFRIntermediateConfigurationFactory(IDSLoggerManager loggerManager)
        {
            _logger = loggerManager;
        }


        public string Create(IConfiguration configuration, SelectionList[] selectionLists)
        {
            var configDocument = new XmlDocument();
            var configurationItemsElement = (XmlElement)configDocument.CreateElement("ConfigurationItems");
            configDocument.AppendChild(configurationItemsElement);
            // With no configuration the result is only the empty root element, and selection lists
            // are not written even if supplied.
            if (configuration == null)
            {
                return configDocument.OuterXml;
            }

            foreach (var configurationItem in configuration)
            {
                var node = CreateConfigurationItemNode(configDocument, configurationItemsElement, configurationItem);
                if (node == null)
                {
                    continue;
                }

                FillConfigurationItemNode(configDocument, configurationItem, node);
            }

            // The SelectionLists element is a child of ConfigurationItems and comes after all item
            // elements.
            if (selectionLists != null)
            {
                var selectionListElement = (XmlElement)configDocument.CreateElement("SelectionLists");
                configurationItemsElement.AppendChild(selectionListElement);
                for (var i = 0; i < selectionLists.Length; i++)
                {
                    var selectionList = selectionLists[i];

                    var selectionListNode = CreateSelectionListNode(configDocument, selectionListElement, selectionList);
                    if (selectionListNode == null)
                    {
                        continue;
                    }

                    AppendSelectionListItems(configDocument, selectionListNode, selectionList);
                }
            }

            return configDocument.OuterXml;
        }


        private XmlNode CreateSelectionListNode(XmlDocument document, XmlElement xmlElement, SelectionList selectionList)
        {
            XmlElement newXmlSubNode = null;
            // The Id is turned into an element name, and the raw Id is kept in the ListID
            // attribute because the element name may differ from it; an empty result makes Create
            // skip the whole list.
            string sListIdXmlString = $"{selectionList.Id.PrepareForXMLName(@"return ")}";
            if (string.IsNullOrEmpty(sListIdXmlString))
            {
                return null;
            }

            newXmlSubNode = (XmlElement)document.CreateElement(sListIdXmlString);
            newXmlSubNode.SetAttribute("ListID", selectionList.Id);
            xmlElement.AppendChild(newXmlSubNode);
            return newXmlSubNode;
        }
        private void AppendSelectionListItems(XmlDocument document, XmlNode xmlSubNode, SelectionList selectionList)
        {
            XmlElement newXmlElement = null;
            foreach (SelectionListItem selectionListItem in selectionList.Items)
            {
                // Item elements follow the same naming rule as lists, so the raw Id and the
                // display Name are stored as attributes.
                string xmlSubNodeName = $"{selectionListItem.Id.PrepareForXMLName(@"return ")}";
                if (string.IsNullOrEmpty(xmlSubNodeName))
                {
                    continue;
                }

                newXmlElement = (XmlElement)document.CreateElement(xmlSubNodeName);
                xmlSubNode.AppendChild(newXmlElement);
                newXmlElement.SetAttribute("ListItemID", selectionListItem.Id);
                newXmlElement.SetAttribute("ListItemValue", selectionListItem.Name);
            }
        }
        private XmlNode CreateConfigurationItemNode(XmlDocument document, XmlElement parentElement, ConfigurationItem configurationItem)
        {
            XmlNode node = null;
            // For custom-text items the name carries an XPath after the first closing brace. For
            // example, "EnterCustomText{1}A/B" gives "A/B", and the node is generated from that
            // path under the root. A name without '}' yields null, so Create skips the item.
            if (configurationItem.Name.StartsWith("EnterCustomText"))
            {
                var closingBraceIndex = configurationItem.Name.IndexOf('}');
                if (closingBraceIndex == -1)
                {
                    return node;
                }

                var xPath = configurationItem.Name.Substring(closingBraceIndex + 1);
                node = XmlExtensions.GenerateNodeFromXPath(document, parentElement, xPath);
                return node;
            }

            var nodeName = configurationItem.Name.PrepareForXMLName(@"return ");
            if (string.IsNullOrEmpty(nodeName))
            {
                return null;
            }

            node = document.CreateElement(nodeName);
            parentElement.AppendChild(node);
            return node;
        }
        private void FillConfigurationItemNode(XmlDocument document, ConfigurationItem configurationItem, XmlNode xmlNode)
        {
            XmlNode valueDocument = null;
            // A value that parses to XML with child nodes is copied in as markup. Anything else,
            // including a failed parse or a result without children, is set as text, which the XML
            // writer escapes.
            if (configurationItem.Value.TryParseToXML(ref valueDocument, _logger, "configurationItem.Value") &&
                valueDocument != null && valueDocument.HasChildNodes)
            {
                var nodeList = valueDocument.ChildNodes;
                foreach (XmlNode childNode in nodeList)
                {
                    // A deep ImportNode is needed because the parsed nodes belong to another
                    // XmlDocument and cannot be appended to this one directly.
                    var importedNode = document.ImportNode(childNode, true);
                    xmlNode.AppendChild(importedNode);
                }
            }
            else
            {
                xmlNode.InnerText = configurationItem.Value;
            }
        }
    }
}
