namespace Core.Utils
{
    using System;
    using System.Linq;

    using Core.Lib.Interface;

    using Microsoft.Practices.Prism.Modularity;
    using Unity;

    /// <summary>
    /// The refresh drives helper.
    /// </summary>
    public static class RefreshDrivesHelper
    {
        /// <summary>
        /// Find the first module that supports refreshing drives and call its RefreshDrives method.
        /// </summary>
        public static void RefreshDrives()
        {
            // Since refresh drives services are registered in modules, we have to scan registered modules type and resolve
            // from that type.
            var moduleCatalog = InstanceContainer.UnityContainer.Resolve<IModuleCatalog>();
            // Resolved once per call; both catalogs must already be registered in the container.
            var instanceCatalog = InstanceContainer.UnityContainer.Resolve<IModuleInstanceCatalog>();

            foreach (var moduleInfo in moduleCatalog.Modules.ToList())
            {
                var type = Type.GetType(moduleInfo.ModuleType);
                if (type == null)
                {
                    continue;
                }

                IRefreshDrives refreshDrives = null;

                // Matched by simple interface name; the cast below confirms the actual
                // IRefreshDrives contract.
                if (type.GetInterface("IRefreshDrives") != null)
                {
                    // A module without a live instance gives null and is skipped.
                    refreshDrives = instanceCatalog.GetModuleInstanceByType(type) as IRefreshDrives;
                }

                if (refreshDrives == null)
                {
                    continue;
                }

                // Only the first matching module in catalog order refreshes; when none matches,
                // nothing happens and no error is raised.
                refreshDrives.RefreshDrives();
                break;
            }
        }
    }
}
