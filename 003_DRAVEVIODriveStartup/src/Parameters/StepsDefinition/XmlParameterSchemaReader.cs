/*
 * Builds, from an XSD string held in Schema, a lookup of component types keyed by complex type
 * name, each with its attribute names, value types and a parameter kind. GetComponentTypeInfo
 * parses on first use and then answers from the cached dictionary, so Schema must be set before
 * the first lookup, and a later change to Schema is not reparsed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Schema;
using DRAVEVIO.DriveStartup.Services.Parameters.StepsDefinition;

namespace DRAVEVIO.DriveStartup.Parameters.StepsDefinition
{
  static class XmlParameterSchemaReader 
  {
    /// <summary>
    /// Null until a parse completes; it is assigned only at the end of ParseSchema, so a parse that
    /// throws leaves it null and the next lookup tries again.
    /// </summary>
    static Dictionary<string, ComponentTypeInfo> _components;

      
    static string _schema; 
    public static string Schema
    {
      get
      {
        return _schema;
      }
      set
      {
        _schema = value;
      }
    }

    public static ComponentTypeInfo GetComponentTypeInfo(string componentType)
    {
      ComponentTypeInfo info;

      if (_components == null)
      {
        ParseSchema(Schema);
      }
      // An unknown name yields null rather than an exception.
      if (_components.TryGetValue(componentType, out info))
      {
        return info;
      }
      return null;
    }

    static void ParseSchema(object schema)
    {
      XmlSchema xmlSchema;

      // A null, empty or non-string argument fails here.
      if (string.IsNullOrEmpty(schema as string))
      {
        throw new ArgumentException("No schema provided to parameters.");
      }
      Dictionary<string, ComponentTypeInfo> components = new Dictionary<string, ComponentTypeInfo>();
      using (StringReader stringReader = new StringReader((string)schema))
      {
        xmlSchema = XmlSchema.Read(stringReader, null);
      }

      XmlSchemaSet schemaSet = new XmlSchemaSet();
      schemaSet.Add(xmlSchema);
      // Compile fills in BaseXmlSchemaType, AttributeUses and the attribute datatypes read below.
      schemaSet.Compile();

      // Only concrete global types whose direct base is BaseTypeA or BaseTypeB become components.
      IEnumerable<XmlSchemaComplexType> complexTypes = schemaSet.GlobalTypes.Values.OfType<XmlSchemaComplexType>().Where(x => !x.IsAbstract
        && x.BaseXmlSchemaType != null
        && (x.BaseXmlSchemaType.Name == "BaseTypeA" || x.BaseXmlSchemaType.Name == "BaseTypeB"));

      foreach (XmlSchemaComplexType complexType in complexTypes)
      {
        List<AttributeInfo> attributesList = new List<AttributeInfo>();
        ParameterType type = ParameterType.Normal; 
         
        foreach (XmlSchemaAttribute attribute in complexType.AttributeUses.Values)
        {
          attributesList.Add(new AttributeInfo(attribute.Name, attribute.AttributeSchemaType.Datatype.ValueType));
        }
         
        if (complexType.ContentModel.Content is XmlSchemaComplexContentExtension complexContent 
            && complexContent.Particle is XmlSchemaChoice choice)
        {
          // If both BitType and EnumType appear, the later one sets the kind.
          foreach (XmlSchemaElement element in choice.Items)
          {
            string name = element.Name;
             
              if (name == "BitType")
              {
                type = ParameterType.Bit;
              }
              else if (name == "EnumType")
              {
                type = ParameterType.Enum;
              }
          }
        }

        components.Add(complexType.Name, new ComponentTypeInfo(attributesList, type));
      }
      _components = components;
    }

  }
}
