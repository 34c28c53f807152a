using Core.Lib.Events;
using Core.Lib.SerialPorts;
using System;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// DeviceContainer is an abstract class that contains basic information about the device
    /// </summary>
    internal abstract class DeviceContainer : IDeviceContainer, IDisposable
    {
        private bool _disposedValue;

        #region public events
        /// <summary>
        /// Supplies information about changes in the device's connection state
        /// </summary>
        public event EventHandler DeviceChanged;

        #endregion

        #region public properties
        /// <summary>
        /// Device application Id
        /// </summary>
        public string ApplicationId { get; protected set; }

        /// <summary>
        /// Port to which the device is connected
        /// </summary>
        public ComPort ConnectionPort { get; protected set; }

        /// <summary>
        /// Device control board type
        /// </summary>
        public string ControlBoardType { get; protected set; }

        /// <summary>
        /// Device control board version
        /// </summary>
        public string ControlBoardVersion { get; protected set; }

        /// <summary>
        /// Device customization pack version
        /// </summary>
        public string CustomizationPackVersion { get; protected set; }

        /// <summary>
        /// Device drive node
        /// </summary>
        public int DriveNode { get; protected set; }

        /// <summary>
        /// Device internal application Id
        /// </summary>
        public string InternalApplicationId { get; protected set; }

        /// <summary>
        /// The connection state
        /// </summary>
        public virtual bool IsConnected { get; protected set; }

        /// <summary>
        /// Kind of device
        /// </summary>
        public string Kind { get; protected set; }

        /// <summary>
        /// Device name
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// Device serial number
        /// </summary>
        public string SerialNumber { get; protected set; }

        /// <summary>
        /// Device system software version
        /// </summary>
        public string SystemSoftwareVersion { get; protected set; }

        #endregion

        #region public methods

        public void Dispose()
        {
            // There is no finalizer here, so the disposing argument is always true on this path.
            Dispose(true);
        }

        public abstract void Detach();

        /// <summary>
        /// The base ignores connection-change subscriptions; only derived devices that track a port
        /// connection override this and Unsubscribe.
        /// </summary>
        public virtual void Subscribe(EventHandler<ConnectionChangedEventArgs> eventHandler)
        {
        }

        public virtual void Unsubscribe(EventHandler<ConnectionChangedEventArgs> eventHandler)
        {
        }

        #endregion

        protected virtual void Dispose(bool disposing)
        {
            // Dispose can be called more than once; only the first call clears listeners and
            // detaches, and later calls do nothing.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Listeners are dropped before Detach so that nothing Detach triggers can
                    // still reach a subscriber through DeviceChanged.
                    DeviceChanged = null;
                    Detach();
                }

                // The flag is set even when disposing is false, so a later Dispose(true) will not
                // detach the device.
                _disposedValue = true;
            }
        }

        protected void OnDeviceChanged()
        {
            // Copying through the null-conditional call means a listener removed concurrently, or
            // cleared by Dispose, results in no call rather than a NullReferenceException.
            DeviceChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Every text property resets to string.Empty rather than null, so callers can read them
        /// without null checks after construction or reset.
        /// </summary>
        protected virtual void SetDefaultValues()
        {
            ControlBoardVersion = string.Empty;
            SystemSoftwareVersion = string.Empty;
            InternalApplicationId = string.Empty;
            DriveNode = 0;
            Kind = string.Empty;
            Name = string.Empty;
            CustomizationPackVersion = string.Empty;
            ConnectionPort = ComPort.Empty;
            SerialNumber = string.Empty;
            ApplicationId = string.Empty;
            ControlBoardType = string.Empty;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected DeviceContainer()
        {
            ConnectionPort = ComPort.Empty;
            // SetDefaultValues is virtual and runs from this base constructor, so an override
            // executes before the derived class's own constructor body and field initializers have
            // run.
            SetDefaultValues();
        }
    }
}
