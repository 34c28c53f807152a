/*
 * Pairs a module name with a delegate that returns a string, each exposed as a plain get/set
 * property over a private field.
 */
using System;

namespace Core.Modules.WorkSpace
{
    /// <summary>
    /// Copy or Serializable Intent
    /// </summary>
    class SerializableModule
    {
        string _moduleName;
        Func<string> _method;
        public Func<string> Method
        {
            get { return _method; }
            set { _method = value; }
        }

        public string ModuleName
        {
            get { return _moduleName; }
            set { _moduleName = value; }
        }

        /// <summary>
        /// Starts with an empty name and a null delegate.
        /// </summary>
        public SerializableModule()
        {
            ModuleName = string.Empty;
            Method = null;
        }
    }
}   
