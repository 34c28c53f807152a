/*
 * Transforms an XML file with an XSLT file and writes indented output to a third file, all in one
 * static call. The stylesheet is compiled on every call with document() and script enabled. The
 * input is read into a read-only XPathDocument. String parameters and an optional message callback
 * are attached to a per-call argument list before the transform runs.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Utils
{
    public class XsltUtils
    {
        #region Public methods

        [MethodImpl(methodImplOptions: MethodImplOptions.NoInlining)]
        public static void TransformXSLT(string xmlFilePath, string xsltFilePath,
            string outputFilePath, XsltMessageEncounteredEventHandler messageCalback,
            IDictionary<string, string> transformationParameters)
        {
            var settings = new XsltSettings(enableDocumentFunction: true, enableScript: true);
            var xmlDoc = new XPathDocument(xmlFilePath);
            var transformer = new XslCompiledTransform();
            transformer.Load(xsltFilePath, settings, null);

            var argsList = new XsltArgumentList();
            // Adding a null delegate to a C# event does nothing, so callers may pass a null
            // callback.
            argsList.XsltMessageEncountered += messageCalback;

            // A null dictionary leaves the list empty. Otherwise each key becomes a parameter with
            // no namespace URI.
            SetParameters(argsList, transformationParameters);

            using (var output = new XmlTextWriter(outputFilePath, null))
            { // need to close output file stream to remove file locks, using block does this
              // use indented formatting - nicer output, not important
                output.Formatting = Formatting.Indented;
                transformer.Transform(xmlDoc, argsList, output);
            }
            argsList.XsltMessageEncountered -= messageCalback;
        }

        #endregion

        #region Private methods

        [MethodImpl(methodImplOptions: MethodImplOptions.NoInlining)]
        private static void SetParameters(XsltArgumentList argsList, IDictionary<string, string> transformationParameters)
        {
            if (transformationParameters == null)
            {
                return;
            }

            foreach (var key in transformationParameters.Keys)
            {
                argsList.AddParam(key, string.Empty, transformationParameters[key]);
            }
        }

        #endregion

    }
}
