/*
 * Lets XmlSerializer handle a SoftwareTypes root as a list of SoftwareType items.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace DRAVEVIO.DriveStartup.Services.Software
{
    [XmlRoot("SoftwareTypes")]
    public class SofwareTypeCollection : Collection<SoftwareType>
    {
    }
}
