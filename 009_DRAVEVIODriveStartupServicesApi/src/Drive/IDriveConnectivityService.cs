/*
 * Declares the connection to the drives, which can be disposed as a whole. It covers channels and
 * boards, the default channel and each channel's drive languages, and reading and writing values
 * by address as formatted values, raw objects or strings. Status changes come both as events and
 * as Rx observables of EventPattern, so a caller can subscribe in either form.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.Services.Api.Drive
{
    /// <summary>
    /// The connection to the drives: channels and boards, reading and writing their values, their languages.
    /// </summary>
    public interface IDriveConnectivityService : IDisposable
    {
        event EventHandler<ChannelStatusChangedEventArgs> ChannelStatusChanged;

        event EventHandler<EventArgs> ReloadSubscriptionRequest;

        event EventHandler<EventArgs> ConnectionStatusChanged;

        event EventHandler<EventArgs> Disconnecting;

        bool IsReloadingParameters { get; }

        IEnumerable<IChannelInfo> Channels { get; }

        IEnumerable<Board> Boards { get; }

        /// <summary>
        /// Each observable carries the same EventArgs type as its event; ReloadParametersFinished
        /// exists only as an observable and Disconnecting only as an event.
        /// </summary>
        IObservable<EventPattern<ChannelStatusChangedEventArgs>> ChannelStatusChangedObservable { get; }

        IObservable<EventPattern<EventArgs>> ConnectionStatusChangedObservable { get; }

        IObservable<EventPattern<EventArgs>> ReloadParametersFinishedObservable { get; }

        IObservable<EventPattern<EventArgs>> ReloadSubscriptionRequestObservable { get; }

        IDriveLanguageSourceItem DefaultDriveLanguage { get; set; }

        bool IsConnectedToServer { get; }

        bool IsConnectedToDevice { get; }

        bool InitializeCommunication();

        void CloseCommunication();

        void SetDefaultChannel();

        void SetDefaultChannel(IChannelInfo channel);

        IEnumerable<IDriveLanguageSourceItem> ListDriveLanguagesForChannel(IChannelInfo ch);

        IDriveLanguageSource GetDriveLanguageSoruceForChannel(IChannelInfo ch);

        void SetDriveLanguageForChannel(IChannelInfo ch, IDriveLanguageSourceItem driveLanguage, object value);

        IParameter GetParameter(OpcAddress opcAddress, IChannelInfo channel, string parameterName);

        /// <summary>
        /// A parameter is found by OPC address, channel and name, or by ParameterAddress with or
        /// without a DriveLanguageEnum.
        /// </summary>
        IParameter GetParameter(ParameterAddress paramAddr);

        IParameter GetParameter(ParameterAddress paramAddr, DriveLanguageEnum driveLanguage);

        bool IsReadableNow(IAddress driveAddress);

        /// <summary>
        /// Values are read as a FormattedValue or a raw object, and written as a FormattedValue, a
        /// raw object or a string.
        /// </summary>
        FormattedValue Read(IAddress address);

        AddressFormattingProperties ReadDecodersForSubscription(OpcAddress opcAddress);

        object ReadRaw(IAddress address);

        /// <summary>
        /// logAction defaults to true, so a caller must pass false to turn it off.
        /// </summary>
        object Write(IAddress address, FormattedValue value, bool logAction = true);

        void WriteRaw(IAddress address, object value);

        void WriteValue(IAddress address, string value);
    }
}
