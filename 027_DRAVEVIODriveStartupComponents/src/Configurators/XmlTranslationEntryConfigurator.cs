/*
 * Maps translation entries to and from XML. Configure casts the entry to T and stores it as the
 * current Component. It then copies attributes from the XmlNode given as the first argument,
 * together with that node's comments, and runs the PostConfigure hook; ConfigureLazy does the same
 * work at once. Serialize writes the entry as an element, with one attribute for each serializable
 * property that converts to and from string.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using Core.Lib.Extensions;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace DRAVEVIO.DriveStartup.Components.Configurators
{
	public partial class XmlTranslationEntryConfigurator<T> : XmlAttributesMapper, ITranslationEntryConfigurator, ITranslationEntrySerializer where T : ITranslationEntry
	{
		/// <summary>
		/// Overwritten by each Configure call, so it holds the last entry this instance configured.
		/// </summary>
		private T component;

		public virtual IEnumerable<IConditionSerializer> ConditionsSerializers { get; private set; }

		public virtual XmlNamespaceManager NamespaceManager { get; protected set; }

		public XmlTranslationEntryConfigurator(IEnumerable<IConditionSerializer> conditionsSerializers)
		{
			ConditionsSerializers = conditionsSerializers;
		}

		public virtual void Configure(ITranslationEntry translation, params object[] args)
		{
			if (translation == null)
			{
				throw new ArgumentNullException("Component");
			}
			// A translation that is not a T throws InvalidCastException here, before any XML is
			// read.
			component = (T)translation;
			// args must hold an XmlNode at index 0: an empty array throws
			// IndexOutOfRangeException, and a different type throws InvalidCastException.
			ConfigureFromXml(component, GetArg<XmlNode>(0, args));
			PostConfigure(component);
		}

		public virtual void ConfigureLazy(ITranslationEntry translation, params object[] args)
		{
			Configure(translation, args);
		}

		protected virtual T Component => component;

		// The argument at the index, as the type the caller expects.
		private static TArg GetArg<TArg>(int index, object[] args)
		{
			return (TArg)args[index];
		}

		public virtual XElement Serialize(ITranslationEntry translation, XElement parent, XDocument document, ITypeDescriptionProvider typeDescriptionProvider)
		{
			// The element takes its type's name (TranslationEntry, as the reader takes it) and its
			// namespace from the document root, and the entry's Value becomes its text content.
			string value = typeDescriptionProvider.GetTypeDescription(translation.GetType()).Name;
			XNamespace @namespace = document.Root.Name.Namespace;
			document.Root.GetNamespaceOfPrefix("xsi");
			// Value is passed as the element's content, so a null Value yields an empty element.
			XElement xElement = new XElement(@namespace + value, (object)translation.Value);
			AttachPropertiesToNode(translation, xElement);
			return xElement;
		}

		private static string MakeXmlNameFromTypeName(string typeName)
		{
			// Example: "{A.B}" becomes "A_B_", and "1x" becomes "_1x" because XML names cannot
			// start with a digit; an empty typeName throws at text[0].
			string text = typeName.Replace('.', '_').Replace('}', '_').Replace("{", string.Empty);
			if (char.IsDigit(text[0]))
			{
				return "_" + text;
			}
			return text;
		}

		protected virtual void ConfigureFromXml(T translation, XmlNode xTranslation)
		{
			MappAttributesFromXml(translation, xTranslation, GetComments(xTranslation));
		}

		protected virtual void PostConfigure(T component)
		{
		}

		private static bool IsTextConvertible(System.ComponentModel.TypeConverter sourceConverter, Type targetType)
		{
			// A property passes only if its converter handles string in both directions, so only
			// values that could be read back from text are written.
			return sourceConverter.CanConvertFrom(targetType) && sourceConverter.CanConvertTo(targetType);
		}

		protected virtual bool ShouldSerializeProperty(ITranslationEntry translation, PropertyDescriptor property)
		{
			// Properties marked XmlIgnore are never written; for all others, the descriptor's
			// ShouldSerializeValue decides.
			if (property.Attributes.Contains(new XmlIgnoreAttribute()))
			{
				return false;
			}
			return property.ShouldSerializeValue(translation);
		}

		private void AttachPropertiesToNode(ITranslationEntry component, XElement parent)
		{
			foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(component))
			{
				if (ShouldSerializeProperty(component, property) && IsTextConvertible(property.Converter, typeof(string)))
				{
					string stringValue = GetStringValue(component, property);
					// The attribute name is the property name passed through ToLowerCamelCase, and
					// SetAttributeValue replaces any existing attribute with that name.
					string xName = property.Name.ToLowerCamelCase();
					parent.SetAttributeValue(xName, stringValue);
				}
			}
		}

		private string GetStringValue(ITranslationEntry component, PropertyDescriptor property)
		{
			object value = property.GetValue(component);
			// The invariant culture keeps the written text the same whatever the machine's culture
			// settings are.
			return property.Converter.ConvertToInvariantString(value);
		}
	}
}
