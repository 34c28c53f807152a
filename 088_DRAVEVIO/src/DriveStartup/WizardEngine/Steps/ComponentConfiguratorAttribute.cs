using System;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    /// <summary>
    /// An attribute class to attach <see cref="DynamicPropertiesComponent"/> to component design time type name
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class ComponentConfiguratorAttribute : Attribute
    {
        /// <summary>
        /// Gets the type of the configurator.
        /// </summary>
        /// <value>
        /// The type of the configurator.
        /// </value>
        public virtual Type ConfiguratorType
        {
            // The setter is private, so the type is fixed once the attribute is constructed.
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentConfiguratorAttribute"/> class.
        /// </summary>
        /// <param name="configuratorType">Type of the configurator.</param>
        public ComponentConfiguratorAttribute( Type configuratorType)
        {
            // No check is made that the type is non-null or of any particular kind; it is stored
            // as given.
            ConfiguratorType = configuratorType;
        }
    }
}
