/*
 * An EnumValue subtype whose ToString returns only its Name, with no further formatting.
 */
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters
{
    public class UnknownValue : EnumValue
    {
        #region Methods

        public override string ToString()
        {
            return Name;
        }

        #endregion Methods
    }
}
