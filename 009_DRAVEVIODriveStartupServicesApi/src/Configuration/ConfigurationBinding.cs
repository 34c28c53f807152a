/*
 * Holds three strings that tie an address to a configuration file ID and an internal ID, and
 * renders them as one line of text.
 */
namespace DRAVEVIO.DriveStartup.Services.Api.Configuration
{
    public class ConfigurationBinding
    {
        public ConfigurationBinding()
        {
        }
        public string Address
        {
            get;
            set;
        }
        public string ConfigFileId
        {
            get;
            set;
        }
        public string InternalId
        {
            get;
            set;
        }
        public override string ToString()
        {
            // Gives, for example, "InternalId=a, ConfigFileId=b, adr=c"; a null property prints as
            // an empty string.
            return string.Format("InternalId={0}, ConfigFileId={1}, adr={2}",InternalId, ConfigFileId, Address);
        }
    }
}
