/*
 * Extension helpers for XML in both the System.Xml model (XmlNode, XmlDocument) and the LINQ to
 * XML model (XElement, XDocument). They read attributes with a success flag and convert nodes
 * between the two models. They also pull one value out of an XML string by XPath, build element
 * paths on demand and wrap div-ending fragments under a root element. Most failures come back as
 * false or an empty string rather than as exceptions. No state is shared, so the methods can be
 * called in any order.
 */
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace DRAVEVIO.DriveStartup.Extensions
{
    public static class XmlExtensions
    {
        public static bool Contains(this XmlAttributeCollection attributeCollection, string attrName)
        {
            // The indexer returns null only when no attribute has that name, so an attribute whose
            // value is empty still counts as present.
            return attributeCollection[attrName] != null;
        }

        public static IEnumerable<XElement> Descendants(this XContainer element, IList<string> elementNames)
        {
            // Results come grouped by name in the order of elementNames, not in document order; a
            // name listed twice yields its elements twice.
            return elementNames.SelectMany(q => element.Descendants(q));
        }

        public static IEnumerable<XElement> Descendants(this IEnumerable<XContainer> elements, IList<string> elementNames)
        {
            return elementNames.SelectMany(q => elements.Descendants(q));
        }

        public static bool GetAttributeValue(this XmlNode xNode, string attrName, out string value)
        {
            XmlAttribute attr = null;

            // The out value is set before the lookup, so callers get an empty string rather than
            // null when false is returned.
            value = string.Empty;

            attr = xNode.Attributes[attrName];

            if (attr is not null)
            {
                value = attr.Value;
                return true;
            }

            return false;
        }

        public static bool GetAttributeValue(this XmlNode xNode, string attrName, out bool value)
        {
            value = false;
            XmlAttribute attr = null;

            attr = xNode.Attributes[attrName];

            if (attr is null)
            {
                return false;
            }

            try
            {
                // bool.Parse accepts "true" or "False" in any case and with surrounding
                // whitespace; "1" or "yes" throws, which ends as false with value left false.
                value = bool.Parse(attr.Value);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static string GetOuterTextWithoutChilds(this XmlNode xNode)
        {
            StringBuilder sb;
            new { xNode }.CheckNotNull();
            sb = new StringBuilder();
            sb.Append("<" + xNode.Name);
            IEnumerator attrList = xNode.Attributes.GetEnumerator();
            try
            {
                while (attrList.MoveNext())
                {
                    XmlAttribute curAttr = (XmlAttribute)attrList.Current;
                    // For an element item with id="5" the result is "<item id='5' >": only the
                    // opening tag, with no children and no closing tag.
                    sb.Append(String.Format(" {0}='{1}'", curAttr.Name, curAttr.Value));
                }
            }
            finally
            {
                // A non-generic enumerator may or may not be disposable, so it is disposed only
                // when it is, as a foreach loop would do.
                if (attrList is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }

            sb.Append(" >");
            return sb.ToString();
        }

        public static string GetValueByXPath(this string value, string xpath)
        {
            XmlNode node = null;
            string returnString;

            try
            {
                XmlDocument _doc = new XmlDocument();

                // With empty input the document stays unloaded, so the selection below finds
                // nothing and an empty string results.
                if (string.IsNullOrEmpty(value))
                {
                    returnString = string.Empty;
                }
                else
                {
                    _doc.LoadXml(value);
                }

                if (!string.IsNullOrEmpty(xpath))
                {
                    node = _doc.SelectSingleNode(xpath);
                }

                if (node is not null)
                {
                    // InnerText joins all descendant text: "<a><b>1</b><c>2</c></a>" with xpath
                    // "/a" gives "12".
                    returnString = node.InnerText;
                }
                else
                {
                    returnString = string.Empty;
                }
            }
            catch
            {
                // Malformed XML and an invalid XPath both land here, giving the same empty string
                // as a node that is missing.
                returnString = string.Empty;
            }

            return returnString;
        }

        public static XElement GetXElement(this XmlNode node)
        {
            XDocument xDoc = new XDocument();
            // The writer only adds its content to xDoc when it is closed, so Root must be read
            // after the using block ends.
            using (XmlWriter writer = xDoc.CreateWriter())
            {
                node.WriteTo(writer);
            }

            return xDoc.Root;
        }

        public static XmlNode GetXmlNode(this XElement element)
        {
            using (XmlReader xmlReader = element.CreateReader())
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(xmlReader);
                // The whole XmlDocument is returned; the converted element is its DocumentElement.
                return xmldoc;
            }
        }

        /// <summary>
        /// Removes the leading letters of a parameter name, puts the prefix in front of it
        /// when the rest starts with 0X and checks that the result is a valid XML name.
        /// If a name is empty or not valid, returns an empty string.
        /// </summary>
        public static string PrepareForXMLName(this string value, string prefix = "Index")
        {
            string returnString;
            try
            {
                // A null value makes Trim throw, which the catch turns into an empty string;
                // whitespace-only input also gives an empty string.
                if (string.Equals(value.Trim(), string.Empty))
                {
                    returnString = string.Empty;
                }
                else if (string.IsNullOrEmpty(value))
                {
                    returnString = value;
                }
                else
                {
                    // "ABC0X1F" becomes "0X1F" and then "Index0X1F", while "Param12" becomes "12",
                    // which VerifyName rejects because a name cannot start with a digit.
                    string _pString = System.Text.RegularExpressions.Regex.Replace(value, "^([A-Za-z]+)", string.Empty);

                    // The match is case-sensitive, so a lowercase "0x" gets no prefix and fails
                    // the name check.
                    if (System.Text.RegularExpressions.Regex.IsMatch(_pString, "^0X"))
                    {
                        _pString = prefix + _pString;
                    }
                    XmlConvert.VerifyName(_pString);

                    returnString = _pString;
                }
            }
            catch
            {
                returnString = string.Empty;
            }

            return returnString;
        }

        /// <summary>
        /// The element that a path of names ("A/B") leads to under <paramref name="parent"/>;
        /// elements of the path that are not there yet are made.
        /// </summary>
        public static XmlNode GenerateNodeFromXPath(XmlDocument document, XmlNode parent, string xPath)
        {
            XmlNode node = parent;
            // Empty segments from leading, trailing or doubled slashes are dropped, so an empty
            // path returns parent itself; when several children match a segment, only the first is
            // followed.
            foreach (var name in xPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Each segment serves both as an XPath and as an element name, so it must be a
                // plain name; document must own parent, because a node made by another document
                // cannot be appended.
                node = node.SelectSingleNode(name) ?? node.AppendChild(document.CreateElement(name));
            }
            return node;
        }

        /// <summary>
        /// Set a value of the attribute 
        /// </summary>
        public static void SetAttribute(this IEnumerable<XElement> elements, string attributeName, object value)
        {
            // In LINQ to XML a null value removes the attribute instead of setting it.
            elements.ForEach(q => q.SetAttributeValue(attributeName, value));
        }

        public static XDocument ToXDocument(this XmlDocument xmlDocument)
        {
            using var reader = new XmlNodeReader(xmlDocument);
            // This moves the reader onto the document element, past any declaration or leading
            // comments, before loading.
            reader.MoveToContent();
            return XDocument.Load(reader);
        }

        public static bool TryParseToXML(this string input, ref XmlNode outputNode, IDSLoggerManager loggerManager, string rootName = "Root")
        {
            if (string.IsNullOrEmpty(input))
            {
                // On empty input outputNode is left unchanged.
                return false;
            }

            try
            {
                string xmlString = input.Trim();
                var doc = new XmlDocument();
                const string closingDiv = "</div>";

                // A fragment ending with an HTML-encoded closing div is HTML-decoded first,
                // so escaped markup can still pass the checks below.
                if (xmlString.EndsWith(WebUtility.HtmlEncode(closingDiv)))
                {
                    xmlString = WebUtility.HtmlDecode(xmlString);
                }

                // "<div>a</div><div>b</div>" passes this check; wrapping it in a root below lets
                // several top-level siblings load as one document.
                if (!xmlString.StartsWith("<") || !xmlString.EndsWith(closingDiv))
                {
                    return false;
                }

                string root = string.IsNullOrEmpty(rootName) ? "Root" : rootName;
                doc.LoadXml($"<{root}>{xmlString}</{root}>");
                // The caller gets the wrapper element, with the fragment as its children.
                outputNode = doc.DocumentElement;
                return true;
            }
            catch (XmlException ex)
            {
                // Only XmlException is caught; other exceptions reach the caller.
                loggerManager.LogError(ex);
                outputNode = null;
                return false;
            }
        }
    }
}
