/*
 * Reads the configuration section named after type T and deserializes its XML into a T with
 * XmlSerializer.
 */
using System.Configuration;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Core.Configuration
{
	public class SimpleConfiguration<T> : IConfigurationSectionHandler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T Load()
		{
			// GetSection finds the section by T's simple type name, and this class's Create builds
			// the value returned.
			return (T)ConfigurationManager.GetSection(typeof(T).Name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public object Create(object parent, object configContext, XmlNode section)
		{
			// The section's full outer XML, root element included, is fed to the serializer, so
			// the root must match T.
			using (MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(section.OuterXml)))
			{
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
				return xmlSerializer.Deserialize(memoryStream);
			}
		}
	}
}
