/*
 * Wires the external API into a Prism Unity bootstrapper. After the base initialization runs, each
 * interface used by the application is mapped in the shared Unity container to the proxy class
 * that implements it. Later resolves of those interfaces then get the proxies.
 */
using System.Security.Cryptography;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;
using VirtualDriveLauncherFactory = ExternalApi.Proxies.Internal.VirtualDriveLauncherFactory;

namespace ExternalApi
{
    public class ExternalApiBootstrapperExtension : UnityBootstrapperExtension
    {
        protected override void Initialize()
        {
            // Runs the base setup first so these mappings are added after it; in Unity a later
            // unnamed registration of the same type replaces an earlier one.
            base.Initialize();
            // No lifetime manager is given, so Unity builds a new proxy on every resolve rather
            // than sharing one instance.
            Container.RegisterType<Interfaces.IProgressWindow, Proxies.External.ExternalProgressWindowProxy>();
            Container.RegisterType<Interfaces.IClassSerializer, Proxies.External.ExternalClassSerializerProxy>();
            // The only mapping here to a core-library interface, and the only one to the internal
            // proxy namespace, through the alias at the top.
            Container.RegisterType<Core.Lib.VirtualDrive.IVirtualDriveLauncherFactory, VirtualDriveLauncherFactory>();
            Container.RegisterType<Interfaces.IMenuBar, Proxies.External.ExternalMenuBarProxy>();
            Container.RegisterType<Interfaces.IDriveNavigationRegisterCallback, Proxies.External.ExternalDriveNavigationRegisterCallbackProxy>();
            Container.RegisterType<Interfaces.ILocalizationProvider, Proxies.External.ExternalLocalizationProviderProxy>();
            Container.RegisterType<Interfaces.ICustomLogger, Proxies.External.ExternalCustomLoggerProxy>();
            Container.RegisterType<Interfaces.IDriveService, Proxies.External.ExternalDriveServiceProxy>();
            Container.RegisterType<Interfaces.IWindowManager, Proxies.External.ExternalWindowManagerProxy>();
            Container.RegisterType<Interfaces.IIconService, Proxies.External.ExternalIconServiceProxy>();
            Container.RegisterType<Interfaces.IWindowsContainer, Proxies.External.ExternalWindowsContainer>();
            Container.RegisterType<Interfaces.IMessageWindowProvider, Proxies.External.ExternalMessageWindowProviderProxy>();
            Container.RegisterType<Interfaces.IServer, Proxies.External.ExternalServerProxy>();
            Container.RegisterType<Interfaces.IRepository, Proxies.External.ExternalRepositoryProxy>();
        }
    }
}
