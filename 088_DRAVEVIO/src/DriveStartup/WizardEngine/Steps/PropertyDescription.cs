using System;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    /// <summary>
    /// Contains the basic details about a property
    /// </summary>
    public class PropertyDescription
    {
        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public Type Type;

        /// <summary>
        /// Gets the type is collection.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is collection; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsCollection { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is script.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is script; otherwise, <c>false</c>.
        /// </value>
        public bool IsScript;
        
        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <value>
        /// The default value.
        /// </value>
        public virtual string DefaultValue { get; set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public virtual string Name { get; set; }

        /// <summary>
        /// Gets the usage description.
        /// </summary>
        /// <value>
        /// The usage description.
        /// </value>
        public virtual PropertyUsageEnum PropertyUsage { get; set; }
    }
}
