/*
 * Holds the server reference set by SetServer and returns it from GetServer; it is null until
 * SetServer runs.
 */
using Core.Lib.Interface;

namespace Core.Modules.OpcServer.Wrapper {
    public class OpcGroupRoot : OpcGroup, IOpcGroupRoot, IOpcGroup {
        private IOpcServer _opcServer;

        public override IOpcServer GetServer() {
            return _opcServer;
        }

        public void SetServer(IOpcServer opcServer) {
            _opcServer = opcServer;
        }
    }
}
