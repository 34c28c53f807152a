/*
 * Describes one parameter shown in a step, built either from a known address plus display name,
 * which leaves Parameter null, or from a live parameter, which leaves DisplayName null. Only
 * RawAddress can change after construction.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.Services.Api
{
    public class StepParameterItem
    {
        private readonly ParameterAddress address;

        public StepParameterItem(ParameterAddress address, string displayName, bool componentIsReadonly)
        {
            DisplayName = displayName;
            ComponentIsReadonly = componentIsReadonly;
            this.address = address;
        }

        public StepParameterItem(IParameter parameter, bool componentIsReadonly)
        {
            Parameter = parameter;
            ComponentIsReadonly = componentIsReadonly;

            // Joins the channel's board identifier and the relative address into one string and
            // parses it back into a full address.
            this.address = ParameterAddress.Parse(parameter.Channel.ToBoardIdentifier() + parameter.Address.RelativeAddress);
        }

        public ParameterAddress Address { get { return address; } }

        public bool ComponentIsReadonly { get; private set; }

        public string DisplayName { get; private set; }

        public IParameter Parameter { get; private set; }

        public ParameterAddress RawAddress { get; set; }
    }
}
