/*
 * Makes Prism module initialization inert when no WPF Application is running: both module-creation
 * overloads then return null and initialization errors are ignored. With an application present,
 * creation defers to the base class, and any exception thrown by the base error handler is caught
 * and logged instead of propagating.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Logging;

namespace Core.Lib.Utils
{
    /// <summary>
    /// Prism module initializer that has exception logging.
    /// </summary>
    public partial class CustomModuleInitializer : ModuleInitializer
    {
        public override void HandleModuleInitializationError(ModuleInfo moduleInfo, string assemblyName, Exception exception)
        {
            // Checked first, so without an application neither the base handling nor the logging
            // runs.
            if (Application.Current == null)
            {
                return;
            }

            try
            {
                base.HandleModuleInitializationError(moduleInfo, assemblyName, exception);
            }
            catch (Exception ex)
            {
                ILoggerFacade loggerFacade = this.loggerFacade;
                // With no logger set, the caught exception is dropped silently.
                if (loggerFacade == null)
                {
                    return;
                }

                loggerFacade.Log(ex.ToString(), Category.Exception, Priority.Medium);
            }
        }

        protected override IModule CreateModule(ModuleInfo moduleInfo)
        {
            if (Application.Current == null)
            {
                // No module instance is produced here, whatever the ModuleInfo describes.
                return null;
            }

            return base.CreateModule(moduleInfo);
        }

        /// <summary>
        /// Create a module from its type name.
        /// </summary>
        protected override IModule CreateModule(string typeName)
        {
            if (Application.Current == null)
            {
                return null;
            }

            return base.CreateModule(typeName);
        }
    }
}
