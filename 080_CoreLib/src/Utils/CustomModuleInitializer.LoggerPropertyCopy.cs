using System;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;

namespace Core.Lib.Utils
{
    /// <summary>
    /// This Class Handles Exception from the Failed Module Load.
    /// It hides the exception as we are not able to catch load error from App without this.
    /// </summary>
    public partial class CustomModuleInitializer : ModuleInitializer
    {
        /// <summary>
        /// Handle Module Intialization Error from Loading Modules.
        /// Hides the load error so that other errors are loaded successfully.
        /// </summary>
        /// <param name="moduleInfo">Module Info for the Failed Module</param>
        /// <param name="assemblyName">Name of the Module Assembly</param>
        /// <param name="exception">Exception pointer</param>
        public override void HandleModuleInitializationError(ModuleInfo moduleInfo, string assemblyName, Exception exception)
        {
            // Without a running WPF application, load errors are ignored and nothing is logged.
            if (Application.Current == null)
            {
                return;
            }

            try
            {
                // Any exception the base handler throws is caught here so that a failed module
                // does not stop the loading of the other modules.
                base.HandleModuleInitializationError(moduleInfo, assemblyName, exception);
            }
            catch (Exception ex)
            {
                // With no logger, the error is dropped silently and nothing reports it.
                ILoggerFacade logger = this.Logger;
                if (logger == null)
                {
                    return;
                }
                logger.Log(ex.ToString(), Category.Exception, Priority.Medium);
            }
        }

        /// <summary>
        /// Defer to Parent CreateModule with Error Handling
        /// </summary>
        /// <param name="moduleInfo">Module Information of the Module to be loaded.</param>
        /// <returns></returns>
        protected override IModule CreateModule(ModuleInfo moduleInfo)
        {
            // With no running application, no module is created, and callers get null instead of
            // an instance.
            if (Application.Current == null)
            {
                return default(IModule);
            }
            return base.CreateModule(moduleInfo);
        }

        /// <summary>
        /// Defer to Parent CreateModule with Error Handling
        /// </summary>
        /// <param name="typeName">Module Type Name to be loaded</param>
        /// <returns>IModule Reference</returns>
        protected override IModule CreateModule(string typeName)
        {
            // Same rule as the ModuleInfo overload: with no running application, the result is
            // null.
            if (Application.Current == null)
            {
                return default(IModule);
            }
            return base.CreateModule(typeName);
        }
    }
}
