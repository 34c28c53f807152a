using System;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Parameters
{
	public class UrlSelectorAttribute : Attribute
	{
		public string Description { get; private set; }

		public Type SelectorType { get; private set; }

		public bool UrlEnabled { get; private set; }

		public UrlSelectorAttribute(Type selectorType, string description)
			: this(selectorType, description, urlEnabled: true)
		{
		}

		/// <summary>
		/// The selector named by its assembly-qualified type name, for a source whose assembly
		/// cannot reference the selector's; the type is loaded when the attribute is read.
		/// </summary>
		public UrlSelectorAttribute(string selectorTypeName, string description, bool urlEnabled)
			: this(Type.GetType(selectorTypeName, throwOnError: true), description, urlEnabled)
		{
		}

		/// <summary>
		/// Throws ArgumentException unless selectorType implements IUrlSelector, so SelectorType
		/// always names a URL picker type.
		/// </summary>
		public UrlSelectorAttribute(Type selectorType, string description, bool urlEnabled)
		{
			if (!selectorType.IsAssignableTo<IUrlSelector>())
			{
				throw new ArgumentException();
			}
			SelectorType = selectorType;
			Description = description;
			UrlEnabled = urlEnabled;
		}
	}
}
