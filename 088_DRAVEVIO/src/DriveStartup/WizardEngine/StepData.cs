using System;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    /// <summary>
    /// An attribute to mark plugins, that don't have to get the IsEnabled tag, but are always enabled. 
    /// </summary>
    public class AlwaysEnabledAttribute : Attribute
    {
    }

    /// <summary>
    /// Step data type
    /// </summary>
    /// <typeparam name="T">The type of the element we're matching</typeparam>
    public class  MetaData<T>
    {
        public MetaData()
        {
        }

        /// <summary>
        /// Data of <paramref name="element"/>, to be filled in.
        /// </summary>
        public MetaData(T element)
        {
            Element = element;
            Data = new Dictionary<string, string>();
        }

        /// <summary>
        /// Element in the step data
        /// </summary>
        public virtual T Element
        {
            // The matched element for this step entry.
            get;
            set;
        }

        /// <summary>
        /// Data in the step
        /// </summary>
        public virtual Dictionary<string, string> Data
        {
            // Not initialized here, so it stays null until assigned.
            get;
            set;
        }
    }
}
