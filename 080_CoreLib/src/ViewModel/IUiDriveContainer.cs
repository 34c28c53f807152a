namespace Core.Lib.ViewModel
{
    using System;
    using System.ComponentModel;
    using Core.Lib.Events;
    using Core.Lib.Interface;

    /// <summary>
    /// Interface for <see cref="Drive"/> container.
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    /// <seealso cref="System.IDisposable" />
    public interface IUiDriveContainer 
        : INotifyPropertyChanged, 
          IDisposable
    {
        /// <summary>
        /// Gets the attached drive.
        /// </summary>
        /// <value>The drive.</value>
        IUiDrive Drive { get; }

        /// <summary>
        /// Attaches a drive for monitoring.
        /// If a drive is already attached, then detaches it.
        /// Does nothing if the provided drive is null. Start monitoring.
        /// </summary>
        /// <param name="channel">The Channel Id of the IMC device.</param>
        /// <param name="node">The device's node address.</param>
        void AttachToDrive(int channel, int node);

        /// <summary>
        /// Detach a drive from monitoring. Stops monitoring.
        /// </summary>
        void DetachDrive();

        /// <summary>
        /// Subscribes to listen ConnectionChangedEvent occuring within the drive.
        /// </summary>
        /// <param name="eventHandler">Specifies how the events will be handled.</param>
        void Subscribe(EventHandler<ConnectionChangedEventArgs> eventHandler);

        /// <summary>
        /// Subscribes to listen UserAuthenticationStateChangedEvent occuring within the drive.
        /// </summary>
        /// <param name="eventHandler">Specifies how the events will be handled.</param>
        void Subscribe(EventHandler<UserAuthenticationStateChangedEventArgs> eventHandler);

        /// <summary>
        /// Unsubscribes from ConnectionChangedEvent occuring within the drive.
        /// </summary>
        /// <param name="eventHandler">Specifies how the events will be handled.</param>
        void Unsubscribe(EventHandler<ConnectionChangedEventArgs> eventHandler);

        /// <summary>
        /// Unsubscribes from UserAuthenticationStateChangedEvent occuring within the drive.
        /// </summary>
        /// <param name="eventHandler">Specifies how the events will be handled.</param>
        void Unsubscribe(EventHandler<UserAuthenticationStateChangedEventArgs> eventHandler);
    }
}
