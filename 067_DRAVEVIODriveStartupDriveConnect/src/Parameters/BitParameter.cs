/*
 * Builds its base state from an existing Parameter through the base constructor and keeps the
 * given bit-description array by reference, so later changes to that array show through
 * BitDescriptions.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Parameters
{
    public class BitParameter : Parameter, IBitParameter, DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters.IParameter
    {
        public BitParameter(Parameter parameter, BitDescription[] bitDescriptions)
            : base(parameter)
        {
            BitDescriptions = bitDescriptions;
        }

        public BitDescription[] BitDescriptions { get; set; }
    }
}
