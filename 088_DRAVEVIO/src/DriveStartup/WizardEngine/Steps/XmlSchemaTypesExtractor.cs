using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
	/// <summary>
	/// Class that converts schema into type description
	/// </summary>
	public class XmlSchemaTypesExtractor : ITypeDescriptionProvider
	{
		#region Fields

		/// <summary>
		/// Element name that is turned into a collection property
		/// </summary>
		private const string CollectionElementName = "CollectionElement";

		/// <summary>
		/// Suffix added to the name of a collection property
		/// </summary>
		private const string CollectionSuffix = "Collection";

		/// <summary>
		/// Accepted names of base types
		/// </summary>
		private const string BaseTypeNameA = "BaseTypeA";
		private const string BaseTypeNameB = "BaseTypeB";
		private const string BaseTypeNameC = "BaseTypeC";

		/// <summary>
		/// Accepted name of a type itself
		/// </summary>
		private const string AcceptedTypeName = "AcceptedType";

		/// <summary>
		/// List of type descriptions
		/// </summary>
		private static IEnumerable<TypeDescription> typeDescriptions;

		/// <summary>
		/// The class holder to handle core logs
		/// </summary>
		private readonly IDSLoggerManager module_PerfLogger;

		/// <summary>
		/// The properties of complex type
		/// </summary>
		private Dictionary<string, PropertyDescription> typeProperties;

		/// <summary>
		/// Enclosed type descriptions
		/// </summary>
		private readonly Dictionary<XmlSchemaComplexType, TypeDescription> typeDescr;

		#endregion
		#region CONSTRUCTOR

		/// <summary>
		/// Constructor for schema types extractor
		/// </summary>
		/// <param name="schemaContent">The string value of XSD</param>
		/// <param name="loggerManager">The instance of LoggerManager</param>
		public XmlSchemaTypesExtractor(string schemaContent, IDSLoggerManager loggerManager)
		{
			typeDescr = new Dictionary<XmlSchemaComplexType, TypeDescription>();
			module_PerfLogger = loggerManager;
			// The descriptions are cached in a static field, so only the first instance parses its
			// schema. Every later instance reuses that result and ignores its own schemaContent
			// and the null check.
			if (typeDescriptions == null)
			{
				typeDescriptions = new List<TypeDescription>();
				typeDescriptions = ExtractTypesFromSchema(schemaContent);
			}
		}

		#endregion
		#region METHODS

		/// <summary>
		/// Gets the type descriptor of given type
		/// </summary>
		/// <param name="type">The type of object that is to be examined</param>
		/// <returns>type descriptor of given type</returns>
		public virtual TypeDescription GetTypeDescription(Type type)
		{
			// Returns null when no description has this type. Throws InvalidOperationException
			// when two schema types name the same clrType.
			return typeDescriptions.Where(td => td.Type == type).SingleOrDefault();
		}

		/// <summary>
		/// Method for extracting the type description from a complex type
		/// </summary>
		/// <param name="complexType">complexType to extract</param>
		/// <param name="type">The type of the object to test</param>
		/// <returns>type description extracted from given complex type</returns>
		private TypeDescription ExtractTypeDescription(XmlSchemaComplexType complexType, Type type)
		{
			// A type without a named base uses its own name as the local name.
			string localName = (complexType.BaseXmlSchemaType?.Name);
			if (string.IsNullOrWhiteSpace(localName))
			{
				localName = complexType.Name;
			}
			TypeDescription typeDescription = new TypeDescription(type, complexType.Name, localName);
			((ICollection<KeyValuePair<string, PropertyDescription>>)typeDescription.Properties).AddRange(
				complexType.AttributeUses.Values.Cast<XmlSchemaAttribute>().Select(attribute =>
					new KeyValuePair<string, PropertyDescription>(attribute.Name.ToLower(), new PropertyDescription
					{
						DefaultValue = attribute.DefaultValue,
						Name = attribute.Name,
						Type = attribute.AttributeSchemaType.Datatype.ValueType.UnderlyingSystemType,
						PropertyUsage = (PropertyUsageEnum)attribute.Use,
						IsScript = (attribute.SchemaTypeName.Name == "string" && attribute.SchemaTypeName.Namespace == XmlSchema.Namespace)
					})));
			// The walk below adds collection properties through this field, so it must point at
			// the current type's dictionary before the walk starts. The field is shared instance
			// state, so one type must be finished before the next begins.
			this.typeProperties = typeDescription.Properties;
			this.ExtractFromSchemaObject(complexType.ContentTypeParticle);
			return typeDescription;
		}

		/// <summary>
		/// Extracts the type description of the complex type given from XsdType
		/// </summary>
		/// <param name="complexType">The complext Type without properties</param>
		/// <returns>The type description of the complex type given from XsdType</returns>
		private TypeDescription ExtractTypeDescription(XmlSchemaComplexType complexType)
		{
			// The schema type must carry a clrType attribute. First throws if it is missing, and
			// GetType with throwOnError throws if the named type cannot be loaded.
			XmlAttribute xmlAttribute = complexType.UnhandledAttributes.First((XmlAttribute x) => x.LocalName == "clrType");
			Type type = Type.GetType(xmlAttribute.Value, true);
			module_PerfLogger.LogInformation("I found a clrType {0} for xsd type {1}", new object[]
			{
				xmlAttribute.Value,
				complexType.Name
			});
			return ExtractTypeDescription(complexType, type);
		}

		/// <summary>
		/// The method for extacting type descriptions from the schema asset content
		/// </summary>
		/// <param name="schemaContent">Schema asset content</param>
		/// <returns>A list of type descriptions</returns>
		private IEnumerable<TypeDescription> ExtractTypesFromSchema(string schemaContent)
		{
			if (string.IsNullOrEmpty(schemaContent))
			{
				// Null and empty content are both rejected here, before any parsing happens.
				throw new FileNotFoundException("schemaContent can't be null", schemaContent);
			}
			XmlSchema xmlSchema = null;
			using (StringReader stringReader = new StringReader(schemaContent))
			{
				xmlSchema = XmlSchema.Read(stringReader, null);
			}
			XmlSchemaSet xmlSchemaSet = new XmlSchemaSet();
			xmlSchemaSet.Add(xmlSchema);
			// Compile fills in BaseXmlSchemaType and AttributeUses. Without it the filter below
			// and the attribute pass would see nothing.
			xmlSchemaSet.Compile();
			// Abstract types are skipped. A type also needs a resolved base, even when it matches
			// AcceptedTypeName by its own name.
			foreach (XmlSchemaComplexType xmlSchemaComplexType in from t in xmlSchemaSet.GlobalTypes.Values.OfType<XmlSchemaComplexType>()
			where !t.IsAbstract
				&& t.BaseXmlSchemaType != null
				&& (t.BaseXmlSchemaType.Name == BaseTypeNameA
					|| t.BaseXmlSchemaType.Name == BaseTypeNameB
					|| t.BaseXmlSchemaType.Name == BaseTypeNameC
					|| t.Name == AcceptedTypeName)
			select t)
			{
				TypeDescription typeDescription = this.ExtractTypeDescription(xmlSchemaComplexType);
				typeDescr.Add(xmlSchemaComplexType, typeDescription);
			}
			// Copies the values into a list, so the cached result does not change if typeDescr is
			// modified later.
			return typeDescr.Values.ToList<TypeDescription>();
		}

		/// <summary>
		/// Method that extracts the elements of choice XmlSchemaParticles
		/// </summary>
		/// <param name="xmlSchemaChoice">Xml schema choice parts</param>
		private void ExtractFromSchemaParticles(XmlSchemaChoice xmlSchemaChoice)
		{
			this.ExtractFromSchemaParticles(xmlSchemaChoice.Items);
		}

		/// <summary>
		/// Method that extracts the elements of element XmlSchemaParticles
		/// </summary>
		/// <param name="xmlSchemaElement">Xml schema element parts</param>
		private void ExtractFromSchemaParticles(XmlSchemaElement xmlSchemaElement)
		{
			// A matching element becomes an IList property named by adding the suffix. For
			// example, "CollectionElement" is stored under the key "collectionelementcollection".
			// A second matching element in the same type throws on the duplicate key, as does an
			// attribute that lowercases to the same key.
			if (xmlSchemaElement.Name == CollectionElementName)
			{
				string suffix = CollectionSuffix;
				Dictionary<string, PropertyDescription> dictionary = this.typeProperties;
				PropertyDescription propertyDescription = new PropertyDescription
				{
					Name = xmlSchemaElement.Name + suffix
				};
				propertyDescription.IsCollection = true;
				propertyDescription.Type = typeof(IList);
				dictionary.Add((xmlSchemaElement.Name + suffix).ToLower(), propertyDescription);
			}
			// Every element that is visited is logged, including ones that do not match.
			this.module_PerfLogger.LogInformation(xmlSchemaElement.Name);
		}

		/// <summary>
		/// Method that extracts the elements of the type given from XmlSchemaParticles
		/// </summary>
		/// <param name="ObjCollection">The collection of schema objects to extract elements from</param>
		private void ExtractFromSchemaParticles(XmlSchemaObjectCollection ObjCollection)
		{
			foreach (XmlSchemaObject obj in ObjCollection)
			{
				this.ExtractFromSchemaObject(obj);
			}
		}

		/// <summary>
		/// Method that extracts the elements of a single schema object
		/// </summary>
		/// <param name="obj">The schema object to process</param>
		private void ExtractFromSchemaObject(XmlSchemaObject obj)
		{
			// Only elements, choices and sequences are followed. Any other particle kind is
			// skipped, and properties inside it are not collected.
			if (obj is XmlSchemaElement)
			{
				this.ExtractFromSchemaParticles(obj as XmlSchemaElement);
			}
			if (obj is XmlSchemaChoice)
			{
				this.ExtractFromSchemaParticles(obj as XmlSchemaChoice);
			}
			if (obj is XmlSchemaSequence)
			{
				this.ExtractFromSchemaParticles(obj as XmlSchemaSequence);
			}
		}

		/// <summary>
		/// Method that extracts the elements from a sequence
		/// </summary>
		/// <param name="xmlSchemaSequence">The sequence to process</param>
		private void ExtractFromSchemaParticles(XmlSchemaSequence xmlSchemaSequence)
		{
			this.ExtractFromSchemaParticles(xmlSchemaSequence.Items);
		}
		#endregion
	}
}
