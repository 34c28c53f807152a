using System.Xml.Schema;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation.Formal
{
	/// <summary>
	/// Supplies a single XSD schema object; takes no package or path input.
	/// </summary>
	public interface IPackageSchemaProvider
	{
		/// <summary>
		/// Gets the XSD schema.
		/// </summary>
		/// <returns>Returns schema.</returns>
		XmlSchema GetXsdSchema();
	}
}
