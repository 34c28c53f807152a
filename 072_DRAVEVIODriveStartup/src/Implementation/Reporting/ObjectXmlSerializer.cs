using System;
using System.IO;
using System.Xml.Serialization;

namespace DRAVEVIO.DriveStartup.Implementation.Reporting
{
    /// <summary>
    /// Writes an object to an XML file with the framework's XML serializer.
    /// </summary>
    internal static class ObjectXmlSerializer
    {
        public static void Save<T>(string fileName, T value, Type[] extraTypes)
        {
            var serializer = extraTypes == null ? new XmlSerializer(typeof(T)) : new XmlSerializer(typeof(T), extraTypes);
            using (var stream = File.Create(fileName))
            {
                serializer.Serialize(stream, value);
            }
        }
    }
}
