/*
 * Creates a board identifier from a channel and node number, which the base stores, plus its name.
 */
namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive
{
    public partial class FullOpcBoardIdentifier
    {
        public FullOpcBoardIdentifier(string name, int channelNumber, int nodeNumber)
            : base(channelNumber, nodeNumber)
        {
            _name = name;
        }
    }
}
