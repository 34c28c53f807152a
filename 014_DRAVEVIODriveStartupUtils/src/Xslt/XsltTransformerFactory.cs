/*
 * Builds XsltTransformer instances whose stylesheet is already compiled, from either XSLT text or
 * a file path, using each transformer's own Settings.
 */
using System.IO;
using System.Xml;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Utils.Xslt
{
    public class XsltTransformerFactory : IXsltTransformerFactory
    {
        #region IXsltTransformerFactory implementation

        [MethodImpl(methodImplOptions: MethodImplOptions.NoInlining)]
        public IXsltTransformer CreateFromContent(string xsltContent)
        {
            XsltTransformer revs = null;
            StringReader reader = null;
            try
            {
                revs = new XsltTransformer();
                reader = new StringReader(xsltContent);
                using (var xReader = XmlReader.Create(reader))
                {
                    // Clearing reader hands it over to the XmlReader, so the finally block
                    // disposes it only if XmlReader.Create fails before taking it.
                    reader = null;
                    revs.XsltTransform.Load(xReader, revs.Settings, null);
                }
            }
            finally
            {
                reader?.Dispose();
            }

            return revs;
        }

        [MethodImpl(methodImplOptions: MethodImplOptions.NoInlining)]
        public IXsltTransformer CreateFromFile(string xsltFile)
        {
            var xlstTransformer = new XsltTransformer();
            // A load or compile error propagates, and no transformer is returned.
            xlstTransformer.XsltTransform.Load(xsltFile, xlstTransformer.Settings, null);
            return xlstTransformer;
        }

        #endregion
    }
}
