/*
 * Supplies the core with a virtual drive launcher taken from the Unity container: Create resolves
 * the external launcher registration and wraps it in InternalVirtualDriveLauncherProxy.
 */
using Core.Lib.VirtualDrive;
using Unity;

namespace ExternalApi.Proxies.Internal
{
    internal class VirtualDriveLauncherFactory : IVirtualDriveLauncherFactory
    {
        private readonly IUnityContainer m_Container;

        public VirtualDriveLauncherFactory(IUnityContainer container)
        {
            m_Container = container;
        }

        public Core.Lib.VirtualDrive.IVirtualDriveLauncher Create()
        {
            // Returns null when nothing is registered, so callers must treat null as no launcher.
            if (!m_Container.IsRegistered<ExternalApi.VirtualDrives.IVirtualDriveLauncher>())
            {
                return null;
            }

            return new InternalVirtualDriveLauncherProxy(m_Container.Resolve<ExternalApi.VirtualDrives.IVirtualDriveLauncher>());
        }
    }
}
