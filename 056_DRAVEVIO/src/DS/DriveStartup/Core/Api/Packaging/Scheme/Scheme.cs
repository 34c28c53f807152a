/*
 * XML-serializable pair of a path and a method name, both stored as attributes. The static
 * constructor builds the shared Empty instance once, with both values set to empty strings.
 */
using System;
using System.Xml.Serialization;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Scheme
{
    [Serializable]
    public class Scheme
    {
        [XmlAttribute("path")]
        public string Path { get; set; }

        [XmlAttribute("methodName")]
        public string MethodName { get; set; }

        public static Scheme Empty;

        public Scheme()
        {
        }

        static Scheme()
        {
            Empty = new Scheme
            {
                Path = String.Empty,
                MethodName = String.Empty
            };
        }
    }
}
