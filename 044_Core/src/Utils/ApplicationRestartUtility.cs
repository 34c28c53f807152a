/*
 * Shuts the application down and starts a new instance: every presentation module in the module
 * catalog is asked to shut down, then a shared closing flag is set, then the WPF application is
 * shut down and a Windows Forms restart is requested.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Forms;
using Core.Lib.Interface;
using Core.Utils.Interfaces;
using Unity;

namespace Core.Utils
{
    internal class ApplicationRestartUtility : IApplicationRestartUtility
    {
        private readonly IUnityContainer _container;
        private readonly ICustomLogger _logger;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ApplicationRestartUtility(IUnityContainer container, ICustomLogger logger)
        {
            _container = container;
            _logger = logger;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShutDownAndRestart()
        {
            foreach (IModulePresentation module in _container.Resolve<IModuleInstanceCatalog>().GetModulesOfType<IModulePresentation>())
            {
                // If a module throws, the error is logged with the module's name and the loop goes
                // on, so one failing module does not stop the others or the restart.
                try
                {
                    module?.ShutDown();
                }
                catch (Exception e)
                {
                    _logger.Error($"{nameof(ShutDownAndRestart)}:{module.ModuleName} failed to shutdown. {e}");
                }
            }

            // The flag is set only after every module has had its chance to shut down.
            InstanceContainer.IsClosing = true;

            System.Windows.Application.Current.Shutdown();
            System.Windows.Forms.Application.Restart();
        }
    }
}
