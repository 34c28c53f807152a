using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;

namespace Core.Modules.OpcServer.GarrotroComm
{
    public abstract partial class BaseGarrotroServer : ServerBase, IGarrotroServer
    {
        /// <summary>
        /// The Garrotro link has no read of the safety module's message; like the servers without
        /// one, this answers Reserved.
        /// </summary>
        public Core.Lib.Safety.SapMsg ReadMessageFromFSOModule(int channel, int driveNode)
        {
            return Core.Lib.Safety.SapMsg.SAP_RET_FAIL;
        }
    }
}
