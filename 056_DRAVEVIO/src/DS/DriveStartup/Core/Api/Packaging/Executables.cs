/*
 * A type marked serializable, with only a parameterless constructor and no data.
 */
using System.Xml.Serialization;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Packaging
{
    [global::System.Serializable()]
    public class Executables
    {
        public Executables()
        {
        }
    }
}
