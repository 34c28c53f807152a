/*
 * Builds the list of Fault records for a service report by giving the base component-building
 * routine a per-index constructor and the four Fault property names. Each candidate is read field
 * by field and kept only if at least one text field has a value. GetDataBinding prefixes each
 * property name with Faults so that lookups resolve under that section.
 */
using DRAVEVIO.Drives.DriveBase;
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;
using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;
using System.Collections.Generic;

namespace Core.Modules.DrivesInstalledBase.Providers.ExternalTypes
{
    internal class FaultFactory : BaseDibServiceDataFactory,
        IFaultFactory
    {
        public List<Fault> Create()
        {
            return CreateComponents<Fault>(
                (i, propertyName) =>
                {
                    var fault = new Fault
                    {
                        Code = FirstOrDefaultValue(i, nameof(Fault.Code), propertyName),
                        Description = FirstOrDefaultValue(i, nameof(Fault.Description), propertyName),
                        WarrantyOrderNumber = FirstOrDefaultValue(i, nameof(Fault.WarrantyOrderNumber), propertyName),
                        Date = FirstOrDefaultDateTimeValue(i, nameof(Fault.Date), propertyName) ??
                              default
                    };

                    // Returning default marks this index as having produced no fault.
                    return IsValid(fault)
                        ? fault : default;
                },
                new[]
                {
                    nameof(Fault.Code),
                    nameof(Fault.Date),
                    nameof(Fault.Description),
                    nameof(Fault.WarrantyOrderNumber)
                }
            );
        }

        protected override string GetDataBinding(string propertyName)
        {
            // For example, Code becomes Faults.Code.
            return nameof(EventServiceReports.Faults) + "." + propertyName;
        }

        /// <summary>
        /// Date is not checked, so a fault that carries only a date is rejected.
        /// </summary>
        private static bool IsValid(object fault)
        {
            return !string.IsNullOrEmpty(((Fault)fault).Code) ||
                   !string.IsNullOrEmpty(((Fault)fault).Description) ||
                   !string.IsNullOrEmpty(((Fault)fault).WarrantyOrderNumber);
        }
    }
}
