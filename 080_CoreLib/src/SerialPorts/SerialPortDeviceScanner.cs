/*
 * Finds devices on a set of serial ports by probing every port in parallel and returning each
 * device found, with one device at most per port. Scan and ScanForFb14 differ only in the
 * per-drive check they plug into the shared pipeline. The pipeline runs ScanMultiplePorts, then
 * ScanSinglePort, then PerformScanFewTimes, then the static ScanForDevice, and finally a
 * validator. The channel provider is shared by all of these steps: it creates one channel per port
 * during a scan, and its channels are deleted once the whole scan ends.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Garrotro;
using Core.Lib.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Lib.SerialPorts
{
    /// <summary>
    /// Holds no per-scan state in fields, so concurrent port tasks share only the injected
    /// provider, drive container and logger.
    /// </summary>
    internal class SerialPortDeviceScanner : ISerialPortDeviceScanner, IDisposable
    {
        /// <summary>
        /// Decides which product types count as supported drives in a normal scan.
        /// </summary>
        private readonly IDriveAdapterContainer _driveAdapterContainer;
        /// <summary>
        /// Set to null by Dispose, so logging after disposal would fail.
        /// </summary>
        private ICustomLogger _logger;
        private bool _disposed;
        /// <summary>
        /// Source of per-port channels; it is disposed and cleared in Dispose.
        /// </summary>
        private IGarrotroChannelProvider _garrotroChannelProvider;

        public SerialPortDeviceScanner(IGarrotroChannelProvider garrotroChannelProvider,
                                       IDriveAdapterContainer driveAdapterContainer,
                                       ICustomLogger customLogger)
        {
            _logger = customLogger;
            _driveAdapterContainer = driveAdapterContainer;
            _garrotroChannelProvider = garrotroChannelProvider;
        }

        public void Dispose()
        {
            // Passes true, so the logger is also released. A later call does nothing because of
            // the _disposed flag.
            Dispose(true);
        }

        public async Task<List<SerialPortDevice>>
          Scan(List<ComPort> ports, CancellationToken token)
        {
            // The finally block deletes all channels the provider created, whether the scan
            // returns normally or throws.
            try
            {
                var devices = await ScanMultiplePorts(ports,
                                                      ScanForDevice,
                                                      token);

                return devices;
            }
            finally
            {
                _garrotroChannelProvider.DeleteChannels();
            }
        }

        public async Task<List<SerialPortDevice>>
          ScanForFb14(List<ComPort> ports, CancellationToken token)
        {
            try
            {
                // ConfigureAwait(false) lets the rest of the method, including the channel
                // cleanup, run on a thread-pool thread.
                var devices = await ScanMultiplePorts(ports,
                                                      ScanForDeviceWithFb14,
                                                      token).ConfigureAwait(false);
                return devices;
            }
            finally
            {
                _garrotroChannelProvider.DeleteChannels();
            }
        }

        /// <summary>
        /// Retries the scanning action recursively, with trials as the maximum number of attempts.
        /// For example, trials = 3 with three empty results makes three calls, and the fourth level
        /// returns Empty because trials reaches 0. A non-empty result or a cancelled token stops
        /// the recursion early.
        /// </summary>
        protected internal static SerialPortDevice PerformScanFewTimes(IGarrotroChannel channel,
                                                                       ComPort port,
                                                                       int trials,
                                                                       CancellationToken token,
                                                                       Func<IGarrotroChannel,
                                                                            ComPort,
                                                                            CancellationToken,
                                                                       SerialPortDevice> scanningAction)
        {
            if (trials <= 0)
            {
                return SerialPortDevice.Empty;
            }

            if (scanningAction == null)
            {
                return SerialPortDevice.Empty;
            }

            if (token.IsCancellationRequested)
            {
                return SerialPortDevice.Empty;
            }

            var result = scanningAction(channel,
                                        port,
                                        token);

            if (result != SerialPortDevice.Empty)
            {
                return result;
            }

            // Checked again after the attempt, so a cancellation during a failed try stops further
            // retries.
            if (token.IsCancellationRequested)
            {
                return SerialPortDevice.Empty;
            }

            return PerformScanFewTimes(channel,
                                       port,
                                       trials - 1,
                                       token,
                                       scanningAction);
        }

        /// <summary>
        /// Connects the channel, then asks the validator about each connected drive position in
        /// turn and returns the first non-Empty device. Cancellation here throws
        /// OperationCanceledException instead of returning Empty.
        /// </summary>
        protected internal static SerialPortDevice ScanForDevice(IGarrotroChannel channel,
                                                                 ComPort port,
                                                                 CancellationToken token,
                                                                 Func<IGarrotroChannel, ComPort, int, SerialPortDevice> deviceValidator)
        {
            if (deviceValidator == null)
            {
                return SerialPortDevice.Empty;
            }

            // A failed connection is reported as Empty, not as an exception.
            var isConnection = channel.Connect();
            if (!isConnection)
            {
                return SerialPortDevice.Empty;
            }

            token.ThrowIfCancellationRequested();

            if (channel.ConnectedDrivesNumber == 0)
            {
                return SerialPortDevice.Empty;
            }

            token.ThrowIfCancellationRequested();

            // ConnectedDrivesNumber is read again on each pass, and positions run from 0 to that
            // count minus one.
            for (var i = 0; i < channel.ConnectedDrivesNumber; i++)
            {
                token.ThrowIfCancellationRequested();

                var serialPort = deviceValidator(channel,
                                                 port,
                                                 i);
                if (serialPort != SerialPortDevice.Empty)
                {
                    return serialPort;
                }
            }

            return SerialPortDevice.Empty;
        }

        /// <summary>
        /// Instance overload that matches the scanning-action delegate shape and binds the normal
        /// drive validator.
        /// </summary>
        protected internal SerialPortDevice
          ScanForDevice(IGarrotroChannel channel,
                        ComPort port,
                        CancellationToken token)
        {
            return ScanForDevice(channel,
                                 port,
                                 token,
                                 this.ScanForDeviceValidator);
        }

        /// <summary>
        /// Reads the product type first and reads the other device-info values only for a type the
        /// drive container supports. The values are passed to the constructor in the order shown.
        /// </summary>
        protected internal SerialPortDevice
          ScanForDeviceValidator(IGarrotroChannel channel,
                                 ComPort port,
                                 int position)
        {
            var prdType = (string)channel.GetDeviceInfo(position, DevInfoCode.PRD_TYPE);
            var isDriveSupported = _driveAdapterContainer.IsDriveSupported(prdType);
            if (!isDriveSupported)
            {
                return SerialPortDevice.Empty;
            }

            // The new ComPort carries the port name together with the product type instead of
            // cloning the input port.
            return new SerialPortDevice(new ComPort(port.Name,
                                                    prdType),
                                        prdType,
                                        (string)channel.GetDeviceInfo(position,
                                                                      DevInfoCode.SW_VERSION_FW),
                                        (string)channel.GetDeviceInfo(position,
                                                                      DevInfoCode.CONTROL_BOARD_SERIAL),
                                        position,
                                        (string)channel.GetDeviceInfo(position,
                                                                      DevInfoCode.APPL_PROG_INDENTIFIER),
                                        (string)channel.GetDeviceInfo(position,
                                                                      DevInfoCode.APPL_IH_PROG_INDENTIFIER),
                                        (string)channel.GetDeviceInfo(position,
                                                                      DevInfoCode.SW_DCP_VERSION));
        }

        /// <summary>
        /// Same shape as the other instance overload, but it binds the FB14 validator, so only
        /// drives with that fault are reported.
        /// </summary>
        protected internal SerialPortDevice ScanForDeviceWithFb14(IGarrotroChannel channel,
                                                                  ComPort port,
                                                                  CancellationToken token)
        {
            return ScanForDevice(channel,
                                 port,
                                 token,
                                 this.ScanForDeviceWithFb14Validator);
        }

        protected internal SerialPortDevice
          ScanForDeviceWithFb14Validator(IGarrotroChannel channel,
                                         ComPort port,
                                         int position)
        {
            // Positions without an active FB14 fault yield Empty, so the scan moves on to the next
            // position.
            var isFb14Active = channel.IsFb14FaultActive(position);
            if (!isFb14Active)
            {
                return SerialPortDevice.Empty;
            }

            // The FB14 result uses the fixed Fb14Value instead of a product type, leaves firmware
            // empty and keeps only the CONTROL_BOARD_SERIAL identifier.
            return new SerialPortDevice(port.Clone(),
                                        Constants.Constants.Fb14Value,
                                        string.Empty,
                                        (string)channel.GetDeviceInfo(position, DevInfoCode.CONTROL_BOARD_SERIAL),
                                        position);
        }

        /// <summary>
        /// Starts one thread-pool task per port, each with its own clone of the port, and waits for
        /// all of them. Results equal to Empty are dropped. For example, three ports where only the
        /// second finds a drive give a one-element list. Any exception is logged and turns the
        /// whole result into an empty list.
        /// </summary>
        protected internal async Task<List<SerialPortDevice>>
          ScanMultiplePorts(List<ComPort> ports,
                            Func<IGarrotroChannel,
                                 ComPort,
                                 CancellationToken,
                            SerialPortDevice> scanningAction,
                            CancellationToken token)
        {
            try
            {
                var devicesTasks = ports.Select(x => Task.Run(() => ScanSinglePort(x.Clone(), scanningAction, token))).ToList();
                await Task.WhenAll(devicesTasks.ToArray()).ConfigureAwait(false);
                // Reading Result is safe here because WhenAll has already completed without
                // throwing.
                var devices = devicesTasks.Where(x => x.Result != SerialPortDevice.Empty).Select(x => x.Result).ToList();
                return devices;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.ToString());
                return new List<SerialPortDevice>();
            }
        }

        /// <summary>
        /// Probes one port within time limits. It opens a channel, runs a single scan attempt on a
        /// worker task, and waits up to 10 seconds while honouring the caller's token. Every
        /// failure path, including timeout and cancellation, ends in Empty.
        /// </summary>
        protected internal SerialPortDevice ScanSinglePort(ComPort comPort,
                                                           Func<IGarrotroChannel,
                                                                ComPort,
                                                                CancellationToken,
                                                               SerialPortDevice> scanningAction,
                                                           CancellationToken token)
        {
            if (scanningAction == null)
            {
                return SerialPortDevice.Empty;
            }

            if (comPort == null || !comPort.IsValid)
            {
                return SerialPortDevice.Empty;
            }

            // The port is cloned again, so the channel and the scan never share the caller's
            // instance.
            var port = comPort.Clone();
            var channel = _garrotroChannelProvider.CreateChannel(port);
            // A failed channel creation is shown by the GarrotroChannel.Empty sentinel, not by null.
            if (channel == GarrotroChannel.Empty)
            {
                return SerialPortDevice.Empty;
            }

            // The start delay grows with the channel number, so channel 0 starts at once and
            // channel 2 waits 600 ms. Ports whose channels have different numbers therefore do not
            // begin probing at the same moment.
            Thread.Sleep(channel.Channel * 300);

            Task<SerialPortDevice> task = null;
            // This separate token source lets the method stop the worker on timeout without
            // cancelling the caller's token.
            var scanningTokenSource = new CancellationTokenSource();

            try
            {
                // One trial is passed, so PerformScanFewTimes makes a single attempt per port.
                task = Task.Run(() => PerformScanFewTimes(channel,
                                                          port,
                                                          1,
                                                          scanningTokenSource.Token,
                                                          scanningAction));

                // Returns false after 10 seconds, and throws OperationCanceledException if the
                // caller's token is cancelled first.
                var result = task.Wait(10000,
                                       token);

                if (result)
                {
                    // The channel is disconnected only on this completed path, before the result
                    // is read.
                    channel.Disconnect();

                    var value = task.Result;
                    if (value != null)
                    {
                        return value;
                    }

                    return SerialPortDevice.Empty;
                }
                else
                {
                    // On timeout the worker's token is cancelled, and the method waits up to
                    // another 10 seconds for the worker to notice.
                    scanningTokenSource.Cancel();

                    task.Wait(10000);

                    return SerialPortDevice.Empty;
                }
            }
            catch (OperationCanceledException)
            {
                // The task is null only if the exception came before Task.Run had assigned it.
                if (task != null)
                {
                    // Cancels the worker when the caller cancels, then waits so that the worker
                    // winds down before the method returns.
                    scanningTokenSource.Cancel();
                    task.Wait(10000);
                }
                return SerialPortDevice.Empty;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.ToString());
                return SerialPortDevice.Empty;
            }
        }

        /// <summary>
        /// The _disposed flag makes repeated calls do nothing. The provider is disposed whatever
        /// the value of disposing, and the logger is cleared only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _logger = null;
                }
                if (_garrotroChannelProvider != null)
                {
                    _garrotroChannelProvider.Dispose();
                    _garrotroChannelProvider = null;
                }
                _disposed = true;
            }
        }
    }
}
