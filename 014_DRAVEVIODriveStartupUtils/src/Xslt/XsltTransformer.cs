/*
 * Runs a compiled XSLT stylesheet over XML text held in memory and returns the output as a string.
 * The stylesheet is not loaded in this class: a caller such as XsltTransformerFactory loads it
 * into XsltTransform with Settings before any Transform call. Each Transform call builds a fresh
 * XsltArgumentList from an optional dictionary, subscribes the optional message callback to it,
 * runs the transform into a StringWriter and then unsubscribes. There are two parameter overloads
 * because string values and object values such as node sets go through separate SetParameters
 * paths.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Utils.Xslt
{
    public class XsltTransformer : IXsltTransformer
    {
        #region Fields

        /// <summary>
        /// Allows the document() function and embedded script blocks. It is exposed through
        /// Settings so that the same options apply when the stylesheet is compiled.
        /// </summary>
        private readonly XsltSettings _xsltSettings;

        private readonly XslCompiledTransform _xsltTransform;

        #endregion

        #region Constructor

        [MethodImpl(methodImplOptions: MethodImplOptions.NoInlining)]
        public XsltTransformer()
        {
            _xsltSettings = new XsltSettings(enableDocumentFunction: true, enableScript: true);
            _xsltTransform = new XslCompiledTransform();
        }

        #endregion

        #region IXsltTransformer's properties and methods implementation

        public XsltSettings Settings => _xsltSettings;

        public XslCompiledTransform XsltTransform => _xsltTransform;

        /// <summary>
        /// Object-valued overload, whose values may be node sets or other XSLT-typed objects. A
        /// null xmlContent makes StringReader throw before the transform starts.
        /// </summary>
        [MethodImpl(methodImplOptions: MethodImplOptions.NoInlining)]
        public string Transform(string xmlContent, XsltMessageEncounteredEventHandler messageCalback,
            IDictionary<string, object> transformationParameters)
        {
            using (var stringwriter = new StringWriter())
            {
                using (var xmlReader = XmlReader.Create(new StringReader(xmlContent)))
                {
                    // A new argument list on every call keeps the callback subscription local, so
                    // a handler added here does not carry over to later calls.
                    var xsltArgumentList = AsXsltArgumentListWithObjects(transformationParameters);
                    if (messageCalback != null)
                        xsltArgumentList.XsltMessageEncountered += messageCalback;
                    _xsltTransform.Transform(xmlReader, xsltArgumentList, stringwriter);
                    if (messageCalback != null)
                        xsltArgumentList.XsltMessageEncountered -= messageCalback;

                    // The StringWriter holds the complete output only after Transform returns, so
                    // it is read inside the using blocks.
                    return stringwriter.ToString();
                }
            }
        }

        [MethodImpl(methodImplOptions: MethodImplOptions.NoInlining)]
        public string Transform(string xmlContent, XsltMessageEncounteredEventHandler messageCalback)
        {
            // The cast selects the string overload. A bare null would match both dictionary
            // overloads and would not compile.
            return Transform(xmlContent, messageCalback, (IDictionary<string, string>)null);
        }

        [MethodImpl(methodImplOptions: MethodImplOptions.NoInlining)]
        public string Transform(string xmlContent, XsltMessageEncounteredEventHandler messageCalback,
            IDictionary<string, string> transformationParameters)
        {
            using (var stringwriter = new StringWriter())
            {
                using (var xmlReader = XmlReader.Create(new StringReader(xmlContent)))
                {
                    var xsltArgumentList = AsXsltArgumentListWithStrings(transformationParameters);
                    if (messageCalback != null)
                        xsltArgumentList.XsltMessageEncountered += messageCalback;
                    _xsltTransform.Transform(xmlReader, xsltArgumentList, stringwriter);
                    if (messageCalback != null)
                        xsltArgumentList.XsltMessageEncountered -= messageCalback;

                    return stringwriter.ToString();
                }
            }
        }

        #endregion

        #region Private's methods

        [MethodImpl(methodImplOptions: MethodImplOptions.NoInlining)]
        private void SetParameters(XsltArgumentList xsltArgumentList, IDictionary<string, string> transformationParameters)
        { // needed for arguments that are strings
            // With no dictionary the list stays empty, so the stylesheet's xsl:param defaults
            // apply.
            if (transformationParameters == null)
            {
                return;
            }

            foreach (var key in transformationParameters.Keys)
            {
                // An empty namespace URI binds each value to the xsl:param of that name that has
                // no namespace. Dictionary keys are unique, so AddParam never receives a duplicate
                // name.
                xsltArgumentList.AddParam(key, string.Empty, transformationParameters[key]);
            }
        }

        [MethodImpl(methodImplOptions: MethodImplOptions.NoInlining)]
        private void SetParameters(XsltArgumentList xsltArgumentList, IDictionary<string, object> transformationParameters)
        { // needed for nodesets
            if (transformationParameters == null)
            {
                return;
            }
            foreach (var key in transformationParameters.Keys)
            {
                xsltArgumentList.AddParam(key, string.Empty, transformationParameters[key]);
            }
        }

        [MethodImpl(methodImplOptions: MethodImplOptions.NoInlining)]
        private XsltArgumentList AsXsltArgumentListWithStrings(IDictionary<string, string> transformationParameters)
        {
            var argList = new XsltArgumentList();
            SetParameters(argList, transformationParameters);
            return argList;
        }

        [MethodImpl(methodImplOptions: MethodImplOptions.NoInlining)]
        private XsltArgumentList AsXsltArgumentListWithObjects(IDictionary<string, object> transformationParameters)
        {
            var argList = new XsltArgumentList();
            SetParameters(argList, transformationParameters);
            return argList;
        }

        #endregion
    }
}
