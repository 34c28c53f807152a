/*
 * Builds a ServiceEventWarranty from values fetched through the base factory's lookup helpers,
 * returning null when the factory is not initialized or when every checked field is empty or
 * false. Create fills each property from a fixed code, substitutes defaults for missing values,
 * then filters the result through IsValid.
 */
using System;
using DRAVEVIO.Drives.DriveBase;
using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;

namespace Core.Modules.DrivesInstalledBase.Providers.ExternalTypes
{
    internal class ServiceEventWarrantyFactory : BaseDibServiceDataFactory, IServiceEventWarrantyFactory
    {

        public ServiceEventWarrantyFactory()
        {
        }

        public ServiceEventWarranty Create()
        {
            // Initialized comes from the base class; until it is set, no lookup is attempted and
            // callers get null.
            if (!Initialized) return null;

            // Missing flags become false and a missing date becomes DateTime.MinValue, so these
            // properties never hold null.
            ServiceEventWarranty warranty = new ServiceEventWarranty
            {
                RunningHours = FirstOrDefaultValue("R2004", string.Empty),
                OtherNotes = FirstOrDefaultValue("R2005", string.Empty),
                ReponsibleUnit = FirstOrDefaultValue("R2006", string.Empty),
                ClaimFromCustomer = FirstOrDefaultBooleanValue("R2007", string.Empty) ?? false,
                InstalledAppropriately = FirstOrDefaultBooleanValue("R2008", string.Empty) ?? false,
                SWUpdated = FirstOrDefaultBooleanValue("R2009", string.Empty) ?? false,
                DriveRepairedBefore = FirstOrDefaultBooleanValue("R2010", string.Empty) ?? false,
                DateOfRepair = FirstOrDefaultDateTimeValue("R2011", string.Empty) ?? DateTime.MinValue
            };

            return IsValid(warranty) ? warranty : null;
        }

        protected override string GetDataBinding(string propertyName)
        {
            // A property name of "12", for example, yields the binding "R0012".
            return string.Concat("R00", propertyName);
        }

        private static bool IsValid(object warranty)
        {
            // Any non-empty string or true flag is enough; DateOfRepair is not inspected, so a
            // warranty carrying only a date is rejected.
            if (!string.IsNullOrEmpty(((ServiceEventWarranty)warranty).RunningHours))
                return true;
            if (!string.IsNullOrEmpty(((ServiceEventWarranty)warranty).OtherNotes))
                return true;
            if (!string.IsNullOrEmpty(((ServiceEventWarranty)warranty).ReponsibleUnit))
                return true;
            if (((ServiceEventWarranty)warranty).ClaimFromCustomer)
                return true;
            if (((ServiceEventWarranty)warranty).InstalledAppropriately)
                return true;
            if (((ServiceEventWarranty)warranty).SWUpdated)
                return true;
            if (((ServiceEventWarranty)warranty).DriveRepairedBefore)
                return true;

            return false;
        }
    }
}
