/*
 * Builds an IXsltTransformer from XSLT text in a string or from a file path.
 */
namespace DRAVEVIO.DriveStartup.Utils.Xslt;

public interface IXsltTransformerFactory
{
	IXsltTransformer CreateFromContent(string xsltContent);

	IXsltTransformer CreateFromFile(string xsltFile);
}
