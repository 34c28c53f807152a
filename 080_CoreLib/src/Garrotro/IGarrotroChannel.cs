/*
 * Describes a disposable channel bound to a port type, name and address. It can be connected and
 * disconnected, and answers per-drive-node queries for device info, memory chipset type and the
 * IsFb14FaultActive flag.
 */
using System;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Lib.Garrotro
{
    public interface IGarrotroChannel : IDisposable
    {
        int Channel { get; }
        int ConnectedDrivesNumber { get; }
        bool IsConnected { get; }
        bool IsValid { get; }
        string PortAddress { get; }
        GarrotroPortType PortType { get; }
        string PortTypeName { get; }

        bool Connect();
        bool Disconnect();
        string GetDeviceInfo(int driveNode, DevInfoCode code);
        MemoryChipsetType GetMemoryChipsetType(int driveNode);
        bool IsFb14FaultActive(int driveNode);
    }
}
