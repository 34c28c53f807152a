/*
 * Registry of module instances, registered one at a time and looked up by name, by type, or as all
 * modules of a generic type.
 */
namespace Core.Lib.Interface {
    using System;
    using System.Collections.Generic;

    using Core.Lib.BaseClass;

    public interface IModuleInstanceCatalog {
        #region Methods and Operators

        ModuleBase GetModuleInstanceByName(string name);

        ModuleBase GetModuleInstanceByType(Type type);

        IEnumerable<T> GetModulesOfType<T>();

        void RegisterModuleInstance(ModuleBase module);

        #endregion Methods and Operators
    }
}
