using System.Xml.Schema;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation.Formal
{
	/// <summary>
	/// Interface for XSD Schema Validator.
	/// </summary>
	public interface IXsdSchemaValidator
	{
		/// <summary>
		/// Validates the specified content.
		/// </summary>
		/// <param name="xmlContent">The content.</param>
		/// <param name="xsdSchema">The XSD schema.</param>
		/// <returns></returns>
		bool Validate(string xmlContent, XmlSchema xsdSchema);
	}
}
