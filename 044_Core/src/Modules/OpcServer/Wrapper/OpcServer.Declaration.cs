namespace Core.Modules.OpcServer.Wrapper
{
    using Core.Lib.Interface;


    using Core.Lib;

    using IOpcServer = Core.Lib.Interface.IOpcServer;

    /// <summary>
    /// Instance of an OPC Server
    /// </summary>
    public partial class OpcServer : ServerBase, IOpcServer
    {
    }
}
