using DRAVEVIO.Drives.DriveBase;
using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;

namespace Core.Modules.DrivesInstalledBase.Providers.ExternalTypes
{
    /// <summary>
    /// A <see cref="ServiceEventFieldServiceEngineer"/> factory.
    /// </summary>
    internal class ServiceEventFieldServiceEngineerFactory : BaseDibServiceDataFactory, IServiceEventFieldServiceEngineerFactory
    {
        private const string PREFIX = "FieldServiceEngineer/";

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceEventFieldServiceEngineerFactory"/> class.
        /// </summary>
        public ServiceEventFieldServiceEngineerFactory()
        {
        }

        /// <summary>
        /// Creates this instance.
        /// </summary>
        /// <returns>
        /// An instance of <see cref="ServiceEventFieldServiceEngineer" />.
        /// </returns>
        public ServiceEventFieldServiceEngineer Create()
        {
            // Without initialization there are no readings, so null is returned instead of an
            // empty engineer.
            if (this.Initialized == false)
            {
                return null;
            }

            // Name and Email are read under their property names; a missing reading becomes an
            // empty string.
            var engineer = new ServiceEventFieldServiceEngineer
            {
                Name = this.FirstOrDefaultValue(nameof(ServiceEventFieldServiceEngineer.Name), ""),
                Email = this.FirstOrDefaultValue(nameof(ServiceEventFieldServiceEngineer.Email), "")
            };

            // A record is returned only when the check below finds a name or an email, so the
            // report never carries a blank engineer.
            if (IsValid(engineer))
            {
                return engineer;
            }

            return null;
        }

        /// <summary>
        /// Gets the data binding for the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>
        /// A full data binding for a property.
        /// </returns>
        protected override string GetDataBinding(string propertyName)
        {
            return PREFIX + propertyName;
        }

        /// <summary>
        /// Either field alone is enough: an email with no name still counts as a valid engineer.
        /// </summary>
        private static bool IsValid(object fieldServiceEngineer)
        {
            return !string.IsNullOrEmpty(((ServiceEventFieldServiceEngineer)fieldServiceEngineer).Name)
                   || !string.IsNullOrEmpty(((ServiceEventFieldServiceEngineer)fieldServiceEngineer).Email);
        }
    }
}
