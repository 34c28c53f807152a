/*
 * XSLT transformer contract: it takes XML content as a string and returns the transformed text as
 * a string. A callback receives xsl:message output, and transformation parameters can be passed as
 * string or object dictionaries.
 */
using System.Collections.Generic;
using System.Xml.Xsl;

namespace DRAVEVIO.DriveStartup.Utils.Xslt;

public interface IXsltTransformer
{
	string Transform(string xmlContent, XsltMessageEncounteredEventHandler messageCalback);

	string Transform(string xmlContent, XsltMessageEncounteredEventHandler messageCalback, IDictionary<string, string> transformationParameters);

	string Transform(string xmlContent, XsltMessageEncounteredEventHandler messageCalback, IDictionary<string, object> transformationParameters);
}
