/*
 * Scans a caller-supplied list of COM ports asynchronously for devices, with a separate
 * ScanForFb14 variant; both accept cancellation, and the scanner is disposable.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Lib.SerialPorts
{
    public interface ISerialPortDeviceScanner : IDisposable
    {
        Task<List<SerialPortDevice>> Scan(List<ComPort> ports, CancellationToken token);
        Task<List<SerialPortDevice>> ScanForFb14(List<ComPort> ports, CancellationToken token);
    }
}
