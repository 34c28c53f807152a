/*
 * Adapts the adaptive-program base class to an ACS x80 drive by forwarding block-connection
 * queries and management commands to that drive. Any exception in either call is logged with a
 * localized prefix and swallowed, so callers get null and must check for it.
 */
using System;
using System.Collections.Generic;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Modules.OpcServer.Wrapper;
using System.Runtime.CompilerServices;

namespace Core.Modules.OpcServer
{
    internal class OPCx80AdaptiveProgram : AdaptiveProgram
    {
        private readonly OpcDriveACSX80 _acsx80Drive;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OPCx80AdaptiveProgram(OpcDriveACSX80 drive)
        {
            _acsx80Drive = drive;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<AdaptivePin> AdaptiveBlockConnections(AdaptivePinType queryType,
            uint blockID)
        {
            List<AdaptivePin> connections = null;
                       

            try
            {
                // The connection list comes straight from the drive. If the read fails, the list
                // stays null.
                connections = _acsx80Drive.ReadAdaptiveBlockConnections(queryType, blockID); 
            }
            catch (Exception e)
            {
                Logger.Instance.Error(ASCLocalizerProxy.Instance.get_ASC_32027_Text() + e.Message);
            }

            return connections;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override AdaptiveManagementResp WriteCommand(AdaptiveManagementCommands cmd, ushort[] commandData)
        {
            AdaptiveManagementResp adaptiveManagementResponse = null;

            try
            {
                // The cast is inside the try, so a result of another type throws
                // InvalidCastException. That exception is logged like a drive failure and the
                // method returns null.
                adaptiveManagementResponse = (AdaptiveManagementResp)_acsx80Drive.WriteAdaptiveCommand(cmd, commandData);
            }
            catch (Exception e)
            {
                Logger.Instance.Error(ASCLocalizerProxy.Instance.get_ASC_32027_Text() + e.Message);
            }

            return adaptiveManagementResponse;
        }
    }
}
