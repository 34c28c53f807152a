namespace Core.Utils
{
    using System;
    using System.Linq;

    using Core.Lib.Interface;

    using Microsoft.Practices.Prism.Modularity;
    using Unity;

    public static class PrintHelper
    {
        /// <summary>
        /// Gets service with specified interface from specified module and Launch report printing.
        /// </summary>
        /// <param name="args">Printing invocation arguments, which includes print view
        /// and print document.</param>
        /// <returns><value>true</value> if print process finished normally. Otherwise,<value>false</value></returns>
        public static bool LaunchPrint(PrintingInvokeArgs args)
        {
            var result = false;
            var moduleCatalog = InstanceContainer.UnityContainer.Resolve<IModuleCatalog>();
            var instanceCatalog = InstanceContainer.UnityContainer.Resolve<IModuleInstanceCatalog>();
            
            // Since print services are registered in modules, we have to scan registered modules type and resolve
            // from that type.
            foreach (var moduleInfo in moduleCatalog.Modules.ToList())
            {
                // Type.GetType needs an assembly-qualified name unless the type lives in this
                // assembly or mscorlib, so modules that cannot be resolved here are skipped.
                var type = Type.GetType(moduleInfo.ModuleType);
                if (type == null)
                {
                    continue;
                }

                IPrintModule printModule = null;

                // The interface is matched by simple name only, so any interface called
                // IPrintModule in any namespace passes this check; the cast below is what confirms
                // the real contract.
                if (type.GetInterface("IPrintModule") != null)
                {
                    // A module that was never loaded has no instance, and the cast then yields
                    // null.
                    printModule = instanceCatalog.GetModuleInstanceByType(type) as IPrintModule;
                }

                if (printModule == null)
                {
                    continue;
                }

                // Only the first print-capable module in catalog order handles the request; later
                // ones are never asked.
                result = printModule.LaunchPrint(args);
                break;
            }

            // Stays false when no module qualifies, the same result as a failed print.
            return result;
        }
    }
}
