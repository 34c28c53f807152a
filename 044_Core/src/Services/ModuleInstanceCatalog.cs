/*
 * Keeps one module instance per concrete runtime type in a dictionary. RegisterModuleInstance
 * fills it, and lookups go by exact type, by ModuleName, or by assignable type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Services
{
    public class ModuleInstanceCatalog : IModuleInstanceCatalog
    {
        #region Private Fields

        private Dictionary<Type, ModuleBase> _moduleInstanceCatalogDictionary;

        #endregion Private Fields

        #region Public Constructors

        public ModuleInstanceCatalog()
        {
            _moduleInstanceCatalogDictionary = new Dictionary<Type, ModuleBase>();
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Linear scan that returns the first match in dictionary enumeration order, or null if
        /// none matches. With duplicate names, which module is returned is not defined.
        /// </summary>
        public ModuleBase GetModuleInstanceByName(string name)
        {
            foreach (var module in _moduleInstanceCatalogDictionary)
            {
                if (module.Value.ModuleName == name)
                {
                    return module.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches only the exact registered type, so asking for a base class or interface returns
        /// null; GetModulesOfType covers those.
        /// </summary>
        public ModuleBase GetModuleInstanceByType(Type type)
        {
            if (_moduleInstanceCatalogDictionary.ContainsKey(type))
            {
                return _moduleInstanceCatalogDictionary[type];
            }

            return null;
        }

        public IEnumerable<T> GetModulesOfType<T>()
        {
            // OfType filters by assignability, so a module is returned for any base type or
            // interface it implements.
            return _moduleInstanceCatalogDictionary.Values.OfType<T>();
        }

        public void RegisterModuleInstance(ModuleBase module)
        {
            // Keyed by GetType(), so registering a second instance of the same class throws
            // ArgumentException.
            _moduleInstanceCatalogDictionary.Add(module.GetType(), module);
        }

        #endregion Public Methods
    }
}
