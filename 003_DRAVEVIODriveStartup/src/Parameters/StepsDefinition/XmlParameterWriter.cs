/*
 * Edits one XML element that describes a drive parameter, using schema info looked up once from
 * the component type in the constructor. For bit or enum parameters, the "Attributes" or
 * "PossibleValues" child is rebuilt from an array. The new child replaces the first existing child
 * with that name, or is appended if there is none. Attribute writes either go through the schema,
 * which checks that the attribute is declared and that the value converts, or through the static
 * SetAttribute, which writes without checks.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Services.Parameters.StepsDefinition;
using System;
using System.Linq;
using System.Xml;

namespace DRAVEVIO.DriveStartup.Parameters.StepsDefinition
{
  public class XmlParameterWriter
  {
    /// <summary>
    /// May be null. Each instance method checks it first and returns false without touching the
    /// node.
    /// </summary>
    private ComponentTypeInfo componentTypeInfo;
    private XmlNode xmlNode;

    public XmlParameterWriter(string componentType, XmlNode node)
    {
      xmlNode = node;
      componentTypeInfo = XmlParameterSchemaReader.GetComponentTypeInfo(componentType);
    }

    /// <summary>
    /// A null or empty value is skipped, so this can never clear an attribute. A new attribute is
    /// created through OwnerDocument, so the node must belong to a document.
    /// </summary>
    public static void SetAttribute(XmlNode node, string attrName, string attrValue)
    {
      if (string.IsNullOrEmpty(attrValue))
      {
        return;
      }

      if (node.Attributes[attrName] != null)
      {
        node.Attributes[attrName].InnerText = attrValue;
      }
      else
      {
        XmlAttribute attribute = node.OwnerDocument.CreateAttribute(attrName);
        attribute.InnerText = attrValue;
        node.Attributes.Append(attribute);
      }
    }

    public bool ChangeBitDescriptions(BitDescription[] bitDescriptions)
    {
      if (componentTypeInfo == null || componentTypeInfo.ParameterType != ParameterType.Bit)
      {
        return false;
      }

      if (bitDescriptions == null)
      {
        return false;
      }

      XmlDocument doc = xmlNode.OwnerDocument;
      // The new element uses the node's namespace, but its BitNumber attributes get none.
      XmlElement attributesNode = (XmlElement)doc.CreateElement("Attributes", xmlNode.NamespaceURI);
      XmlElement attrElm;

      // For example, {BitNumber 3, Name "Ready"} becomes <Attr BitNumber="3">Ready</Attr>. An
      // empty array still replaces the old element, which clears all bit descriptions.
      for (int i = 0; i < bitDescriptions.Length; i++)
      {
        BitDescription bitDescription = bitDescriptions[i];
        attrElm = (XmlElement)doc.CreateElement("Attr", xmlNode.NamespaceURI);
        XmlAttribute bitNumber = doc.CreateAttribute("BitNumber");
        bitNumber.InnerText = bitDescription.BitNumber.ToString();
        attrElm.Attributes.Append(bitNumber);
        attrElm.InnerText = bitDescription.Name;
        attributesNode.AppendChild(attrElm);
      }

      // Returning right after ReplaceChild stops the loop, so only the first match is replaced.
      // Names are compared as qualified names, so a prefixed element does not match.
      foreach (XmlNode child in xmlNode.ChildNodes)
      {
        if (child.Name == "Attributes")
        {
          xmlNode.ReplaceChild(attributesNode, child);
          return true;
        }
      }

      xmlNode.AppendChild(attributesNode);
      return true;
    }

    /// <summary>
    /// Same steps as ChangeBitDescriptions, applied to enum parameters.
    /// </summary>
    public bool ChangePossibleValues(EnumValue[] enumValues)
    {
      if (componentTypeInfo == null || componentTypeInfo.ParameterType != ParameterType.Enum)
      {
        return false;
      }

      if (enumValues == null)
      {
        return false;
      }

      XmlDocument doc = xmlNode.OwnerDocument;
      XmlElement attributesNode = (XmlElement)doc.CreateElement("PossibleValues", xmlNode.NamespaceURI);
      XmlElement attrElm;

      for (int i = 0; i < enumValues.Length; i++)
      {
        EnumValue value = enumValues[i];
        attrElm = (XmlElement)doc.CreateElement("Value", xmlNode.NamespaceURI);
        XmlAttribute valueInt = doc.CreateAttribute("Value");
        valueInt.InnerText = value.Value.ToString();
        attrElm.Attributes.Append(valueInt);
        attrElm.InnerText = value.Name;
        attributesNode.AppendChild(attrElm);
      }

      foreach (XmlNode child in xmlNode.ChildNodes)
      {
        if (child.Name == "PossibleValues")
        {
          xmlNode.ReplaceChild(attributesNode, child);
          return true;
        }
      }

      xmlNode.AppendChild(attributesNode);
      return true;
    }

    public bool SetAttributeWithSchemaValidation(string attrName, string attrValue)
    {
      if (string.IsNullOrEmpty(attrValue) || componentTypeInfo == null)
      {
        return false;
      }

      // SingleOrDefault throws if the schema lists the name twice. That exception comes from
      // outside the try and is not caught.
      AttributeInfo attributeInfo = componentTypeInfo.Attributes.SingleOrDefault(attr => attr.Name == attrName);
      if (attributeInfo != null)
      {
        try
        {
          // This is just to check the correctness of the value
          Convert.ChangeType(attrValue, attributeInfo.Type);
          SetAttribute(xmlNode, attrName, attrValue);
          return true;
        }
        catch (Exception)
        {
          // Do not write attribute in case of incorrect value conversion
          return false;
        }
      }
      // An attribute the schema does not declare for this component type is refused.
      return false;
    }
  }
}
