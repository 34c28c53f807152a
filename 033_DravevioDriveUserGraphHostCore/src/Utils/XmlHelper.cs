/*
 * Reads element text and attribute values, turning a missing element or attribute into an empty
 * string.
 */
using System;
using System.Xml.Linq;

namespace Dravevio.DriveUser.GraphHost.Core.Utils
{
    public static class XmlHelper
    {
        public static string GetElementsValueAsString(XElement element)
        {
            try
            {
                return element.Value;
            }
            catch (Exception)
            {
            }
            return String.Empty;
        }
        public static string GetStringAttribute(XElement element, string attributeName)
        {
            try
            {
                // A null element or a missing attribute throws NullReferenceException here, which
                // is caught below, so the result is empty rather than null.
                return element.Attribute(attributeName).Value;
            }
            catch { }

            return String.Empty;
        }
    }
}
