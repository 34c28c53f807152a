/*
 * Serves adaptive program requests by forwarding block connection queries and adaptive management
 * commands to the drive passed in at construction. Each call catches any exception, logs its
 * message through the shared logger and returns null rather than rethrowing.
 */
using System;
using System.Collections.Generic;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Modules.OpcServer.GarrotroComm;
using Unity;

namespace Core.Modules.OpcServer
{
    class GarrotroAdaptiveProgram : AdaptiveProgram
    {
        public GarrotroAdaptiveProgram(GarrotroDrive drive)
        {
            _drive = drive;
        }

        public override List<AdaptivePin> AdaptiveBlockConnections(AdaptivePinType queryType, uint blockID)
        {
            // Stays null if the read throws, so callers get null instead of an exception on
            // failure.
            List<AdaptivePin> adaptivePins = null;
            try
            {
                adaptivePins = _drive.ReadAdaptiveBlockConnections(queryType, blockID);
            }
            catch (Exception arg)
            {
                Logger.Instance.Error("Failed to read adaptive block connections: " + arg.Message);
            }

            return adaptivePins;
        }

        public override AdaptiveManagementResp WriteCommand(AdaptiveManagementCommands cmd, ushort[] commandData)
        {
            // Returned as null when the write throws, so callers must check it before use.
            AdaptiveManagementResp result = null;
            try
            {
                result = _drive.WriteAdaptiveCommand(cmd, commandData);
            }
            catch (Exception arg)
            {
                Logger.Instance.Error("Failed to write adaptive command: " + arg.Message);
            }

            return result;
        }

        private readonly GarrotroDrive _drive;
    }
}
