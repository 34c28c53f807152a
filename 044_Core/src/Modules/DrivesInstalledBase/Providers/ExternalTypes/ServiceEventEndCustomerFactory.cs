/*
 * Builds a ServiceEventEndCustomer from six looked-up string values and returns it only when at
 * least one of them holds text. Create first checks that the factory is initialized, then fills
 * each property by its own name, then passes the result through IsValid. GetDataBinding turns a
 * property name into a path under the "EndCustomer/" prefix.
 */
using DRAVEVIO.Drives.DriveBase;
using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;

namespace Core.Modules.DrivesInstalledBase.Providers.ExternalTypes
{
    /// <summary>
    /// A <see cref="ServiceEventEndCustomer"/> factory.
    /// </summary>
    /// <seealso cref="Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes.IServiceEventEndCustomerFactory" />
    internal class ServiceEventEndCustomerFactory : BaseDibServiceDataFactory, IServiceEventEndCustomerFactory
    {
        /// <summary>
        /// Prepended by GetDataBinding, so "Name" becomes "EndCustomer/Name".
        /// </summary>
        private const string PREFIX = "EndCustomer/";

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceEventEndCustomerFactory"/> class.
        /// </summary>
        public ServiceEventEndCustomerFactory()
        {
        }

        /// <summary>
        /// Creates this instance.
        /// </summary>
        /// <returns>
        /// An instance of <see cref="ServiceEventEndCustomer" />.
        /// </returns>
        public ServiceEventEndCustomer Create()
        {
            // An uninitialized factory yields null without reading any value.
            if (this.Initialized == false)
            {
                return null;
            }

            // Each key comes from nameof, so renaming a property of ServiceEventEndCustomer also
            // changes the name looked up.
            var endCustomer = new ServiceEventEndCustomer
            {
                CompanyId = this.FirstOrDefaultValue(nameof(ServiceEventEndCustomer.CompanyId), ""),
                Name = this.FirstOrDefaultValue(nameof(ServiceEventEndCustomer.Name), ""),
                Country = this.FirstOrDefaultValue(nameof(ServiceEventEndCustomer.Country), ""),
                Region = this.FirstOrDefaultValue(nameof(ServiceEventEndCustomer.Region), ""),
                City = this.FirstOrDefaultValue(nameof(ServiceEventEndCustomer.City), ""),
                IndustrySegment = this.FirstOrDefaultValue(nameof(ServiceEventEndCustomer.IndustrySegment), "")
            };

            if (IsValid(endCustomer))
            {
                return endCustomer;
            }

            // A customer whose six fields are all null or empty is discarded, so callers get null
            // rather than an empty object.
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
        /// The parameter is typed object but cast to ServiceEventEndCustomer, so passing any other
        /// type throws InvalidCastException.
        /// </summary>
        private static bool IsValid(object endCustomer)
        {
            // One non-empty field is enough: a customer with only Country set passes, while one
            // with all six fields null or empty fails.
            if (string.IsNullOrEmpty(((ServiceEventEndCustomer)endCustomer).City) == false ||
                string.IsNullOrEmpty(((ServiceEventEndCustomer)endCustomer).CompanyId) == false ||
                string.IsNullOrEmpty(((ServiceEventEndCustomer)endCustomer).Country) == false ||
                string.IsNullOrEmpty(((ServiceEventEndCustomer)endCustomer).IndustrySegment) == false ||
                string.IsNullOrEmpty(((ServiceEventEndCustomer)endCustomer).Name) == false ||
                string.IsNullOrEmpty(((ServiceEventEndCustomer)endCustomer).Region) == false)
            {
                return true;
            }

            return false;
        }
    }
}
