/*
 * Lists available COM ports, finds the port for a given drive, and tests whether a port is
 * accessible, optionally with caller-chosen initial and final timeouts in milliseconds.
 */
using System;
using System.Collections.Generic;
using Core.Lib.Interface;

namespace Core.Lib.SerialPorts
{
    public interface ISerialPortProvider : IDisposable
    {
        IEnumerable<ComPort> GetAvailableSerialPorts();

        ComPort GetSerialPort(IUiDrive drive);

        bool IsPortAccessible(ComPort port);

        bool IsPortAccessible(ComPort port, int initialTimeoutMiliseconds, int finalTimeoutMiliseconds);
    }
}
