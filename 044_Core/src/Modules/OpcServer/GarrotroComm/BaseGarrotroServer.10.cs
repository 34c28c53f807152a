using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;

namespace Core.Modules.OpcServer.GarrotroComm
{
    public abstract partial class BaseGarrotroServer : ServerBase, IGarrotroServer
    {
    }
}
