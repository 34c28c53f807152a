/*
 * Disposable factory that builds channel objects from serial ports and can delete its channels.
 */
using System;
using Core.Lib.SerialPorts;

namespace Core.Lib.Garrotro
{
    public interface IGarrotroChannelProvider : IDisposable
    {
        IGarrotroChannel CreateChannel(ComPort port);
        void DeleteChannels();
    }
}
