/*
 * Reads the description of one drive parameter from an XML node of Parameters.xml, using a
 * component type looked up once in the constructor to decide which extra data applies. Bit-type
 * parameters yield bit descriptions and enum-type parameters yield possible values, each taken
 * from child nodes and checked for duplicates. Attribute getters read directly from the same node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Extensions;
using DRAVEVIO.DriveStartup.Services.Parameters.StepsDefinition;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Parameters.StepsDefinition
{
  class XmlParameterReader
  {
    /// <summary>
    /// May be null; both list getters then return null.
    /// </summary>
    private ComponentTypeInfo componentTypeInfo;
    private XmlNamespaceManager namespaceMgr;
    private XmlNode node;

    public XmlParameterReader(string componentType, XmlNode node, XmlNamespaceManager namespaceMgr)
    {
      this.componentTypeInfo = XmlParameterSchemaReader.GetComponentTypeInfo(componentType);
      this.namespaceMgr = namespaceMgr;
      this.node = node;
    }

    public static bool IsParameterNode(XmlNode xNode)
    {
      // A node counts as a parameter only when it has the address attribute and that value passes
      // ParameterAddress.IsValid.
      return xNode.GetAttributeValue(XmlConstants.AddressAttributeName, out string val) && ParameterAddress.IsValid(val);
    }

    // Returns the attribute value for specified attribute name
    public string GetAttributeValue(string attributeName)
    {
      if(this.node.GetAttributeValue(attributeName, out string val))
        return val;
      // Null signals that the attribute is absent, so callers cannot tell it apart from a missing
      // node value.
      return null;
    }

    // Returns the attribute value for specified attribute name
    public bool GetAttributeValue(string attributeName, out string attributeValue)
    {
      return this.node.GetAttributeValue(attributeName, out attributeValue);
    }

    // Returns the bit descriptions of parameter
    public BitDescription[] GetBitDescriptions()
    {
      // Returns null for non-Bit types, but an empty array for a Bit parameter without description
      // children.
      if((this.componentTypeInfo != null) && (this.componentTypeInfo.ParameterType == ParameterType.Bit))
      {
        var BitDescriptions = new List<BitDescription>();
        foreach(XmlNode currentNode in this.node.SelectNodes(XmlConstants.BitDescriptionNodeName, this.namespaceMgr))
        {
          // A missing index attribute or non-integer index text makes this throw.
          BitDescriptions.Add(new BitDescription(int.Parse(currentNode.Attributes[XmlConstants.BitIndexAttributeName].InnerText), currentNode.InnerText));
        }

        // For example, two descriptions both using index 3 reject the whole parameter.
        if(!BitDescriptions.AreDistinct(enumValue => enumValue.BitNumber)) { throw new Exception($"Parameters.xml, {node.GetOuterTextWithoutChilds()}, has multiple {XmlConstants.BitDescriptionNodeName} with the same {XmlConstants.BitIndexAttributeName} values"); }

        return BitDescriptions.ToArray();
      }

      return null;
    }

    public EnumValue[] GetPossibleValues()
    {
      if ((componentTypeInfo != null) && (componentTypeInfo.ParameterType == ParameterType.Enum))
      {
        XmlNodeList xNodeList = node.SelectNodes(XmlConstants.EnumValueDescriptionNodeName, namespaceMgr);

        var enumValues = new List<EnumValue>();
        foreach (XmlNode currentNode in xNodeList)
        {
          enumValues.Add(ParseEnumValue(currentNode));
        }

        // Duplicates are compared on the parsed value, so untagged texts count as values too.
        if(!enumValues.AreDistinct(enumValue => enumValue.Value)) { throw new Exception($"Parameters.xml, {node.GetOuterTextWithoutChilds()}, has multiple {XmlConstants.EnumValueDescriptionNodeName} with the same Value values"); }

        return enumValues.ToArray();
      }

      return null;
    }

    private EnumValue ParseEnumValue(XmlNode enumNode)
    {
      // With a Value attribute the text becomes the name: Value="1" with text On gives value 1
      // named On, while plain On gives value On.
      if (enumNode.GetAttributeValue("Value", out string val))
      {
        var enumValue = new EnumValue(val);
        enumValue.Name = enumNode.InnerText;
        return enumValue;
      }
      else
      {
        return new EnumValue(enumNode.InnerText);
      }
    }
  }
}
