/*
 * Holds the state the module's lifecycle code shares: the per-drive view dictionary, the cached
 * drive server, a one-time subscription flag and the localization provider. It also provides
 * accessors for shell services. The constructor only passes the module name to the base class.
 * Each Resolve-based accessor queries the container again on every read.
 */
using Core.Lib.BaseClass;
using Core.Bluetooth;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.UsageAnalytics;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.Utils;
using Core.Utils.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;

namespace Dravevio.NextGenAP.ComposerModule.Pro
{
    // The construction and the fields the module's pieces use, typed from their use; the shell's
    // services are taken from the container when they are used, since some of them are
    // registered by modules initialized after this one is built.
    public partial class NextGenApModule
    {
        /// <summary>
        /// Maps channel and node to a drive's view and its window guid; views are added, looked up
        /// and removed through it.
        /// </summary>
        private readonly DriveDictionary _windowDictionary = new DriveDictionary();

        private IServer server;

        /// <summary>
        /// Set by the first drive window that subscribes the shared message handlers, so later
        /// windows skip subscribing them again.
        /// </summary>
        private bool _messagesSubscribed;

        /// <summary>
        /// Taken when the instance is built, unlike the services below.
        /// </summary>
        private LocalizationProvider LocalizationProvider = FactoryInstanceContainer.Localization;

        public NextGenApModule(IUnityContainer container) : base(container, "NextGenAp")
        {
        }

        private IServer _server
        {
            // The server is resolved on the first read and then cached. The Bluetooth path uses
            // the setter to swap in its own server, and setting null makes the next read resolve
            // again.
            get => server ?? (server = Container.Resolve<IServer>());
            set => server = value;
        }

        private IUnityContainer _unityContainer => Container;

        private IEventAggregator _eventAggregator => EventAggregator;

        private ICustomLogger _logger => Container.Resolve<ICustomLogger>();

        private IMessageWindowService _messageWindowService => Container.Resolve<IMessageWindowService>();

        private IWindowManager _windowManager => Container.Resolve<IWindowManager>();

        private IDriveService _driveService => Container.Resolve<IDriveService>();

        private IDriveAccessibilityService _driveAccessibilityService => Container.Resolve<IDriveAccessibilityService>();

        private IBluetoothConnection _bluetoothConnection => Container.Resolve<IBluetoothConnection>();

        private IUserLockStateManager _userLockStateManager => Container.Resolve<IUserLockStateManager>();

        private IDriveNavigationRegisterCallback DriveNavigationRegister => Container.Resolve<IDriveNavigationRegisterCallback>();

        private IRepository Repository => Container.Resolve<IRepository>();

        private IUsageAnalyticsCollector _formDataPublisher => Container.Resolve<IUsageAnalyticsCollector>();

        /// <summary>The translation ids of the module's texts.</summary>
        private static class Constants
        {
            internal static class Localization
            {
                /// <summary>
                /// The value is the name itself, used as the translation id for both the navigation
                /// item and the window title.
                /// </summary>
                internal const string NextgenAp = nameof(NextgenAp);
            }
        }
    }
}
