namespace Core.Lib.Utils
{
    using System;
    using Microsoft.Practices.Prism.Logging;
    using Microsoft.Practices.Prism.Modularity;
    using Core.Lib.Interface;
    using System.Windows;

    public partial class CustomModuleInitializer : ModuleInitializer
    {
        /// <summary>
        /// Handles any exception occurred in the module Initialization process.
        /// This method can be overridden to provide a different behavior.
        /// </summary>
        /// <param name="moduleInfo">The module metadata where the error happened.</param>
        /// <param name="assemblyName">The assembly name.</param>
        /// <param name="exception">The exception thrown that is the cause of the current error.</param>
        public override void HandleModuleInitializationError(ModuleInfo moduleInfo, string assemblyName, Exception exception)
        {
            // During shutdown Application.Current is null; module errors are then ignored instead
            // of being reported.
            if (Application.Current == null)
            {
                return;
            }

            // The base handler rethrows as a module exception; catching here keeps a failed module
            // from ending the process, and the error is only logged.
            try
            {
                base.HandleModuleInitializationError(moduleInfo, assemblyName, exception);
            }
            catch (Exception ex)
            {
                // With no logger the exception is swallowed silently.
                ILoggerFacade logger = loggerFacade;
                if (logger == null)
                {
                    return;
                }

                logger.Log(ex.ToString(), Category.Exception, Priority.Medium);
            }
        }

        /// <summary>
        /// Creates the module using the supplied <paramref name="moduleInfo"/> to locate and initialize the module.
        /// </summary>
        /// <param name="moduleInfo">The <see cref="ModuleInfo"/> to create.</param>
        /// <returns>An instantiated <see cref="IModule"/>, or <see langword="null"/> if the Application has already been shutdown.</returns>
        protected override IModule CreateModule(ModuleInfo moduleInfo)
        {
            // Returns null instead of creating a module once the application has shut down, so
            // callers must accept a null module.
            if (Application.Current == null)
            {
                return null;
            }

            return base.CreateModule(moduleInfo);
        }

        /// <summary>
        /// Creates the module using the supplied <paramref name="typeName"/> to locate and initialize the module.
        /// </summary>
        /// <param name="typeName">The type to create.</param>
        /// <returns>An instantiated <see cref="IModule"/>, or <see langword="null"/> if the Application has already been shutdown.</returns>
        protected override IModule CreateModule(string typeName)
        {
            // Same shutdown guard as the ModuleInfo overload.
            if (Application.Current == null)
            {
                return null;
            }

            return base.CreateModule(typeName);
        }
    }
}
