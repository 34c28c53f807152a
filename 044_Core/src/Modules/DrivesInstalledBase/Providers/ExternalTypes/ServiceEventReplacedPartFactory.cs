/*
 * Builds the list of replaced parts for a service event report. The base routine receives a
 * per-index constructor and the six property names, and each candidate part is read field by field
 * from values bound under ReplacedParts. A part is kept only if at least one of its six text
 * fields is filled.
 */
using DRAVEVIO.Drives.DriveBase;
using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;
using System.Collections.Generic;

namespace Core.Modules.DrivesInstalledBase.Providers.ExternalTypes
{
    internal class ServiceEventReplacedPartFactory : BaseDibServiceDataFactory,
        IServiceEventReplacedPartFactory
    {
        public List<ServiceEventReplacedPart> Create()
        {
            return CreateComponents<ServiceEventReplacedPart>(
                (i, propertyName) =>
                {
                    var part = new ServiceEventReplacedPart
                    {
                        PartNumber = FirstOrDefaultValue(i, nameof(ServiceEventReplacedPart.PartNumber), propertyName),
                        Description = FirstOrDefaultValue(i, nameof(ServiceEventReplacedPart.Description), propertyName),
                        OldSerialNumber = FirstOrDefaultValue(i, nameof(ServiceEventReplacedPart.OldSerialNumber), propertyName),
                        SerialNumber = FirstOrDefaultValue(i, nameof(ServiceEventReplacedPart.SerialNumber), propertyName),
                        Quantity = FirstOrDefaultValue(i, nameof(ServiceEventReplacedPart.Quantity), propertyName),
                        Source = FirstOrDefaultValue(i, nameof(ServiceEventReplacedPart.Source), propertyName)
                    };

                    // Returning default signals that this index produced no usable part.
                    return IsValid(part) ? part : default;
                },
                new[]
                {
                    nameof(ServiceEventReplacedPart.PartNumber),
                    nameof(ServiceEventReplacedPart.OldSerialNumber),
                    nameof(ServiceEventReplacedPart.SerialNumber),
                    nameof(ServiceEventReplacedPart.Quantity),
                    nameof(ServiceEventReplacedPart.Source),
                    nameof(ServiceEventReplacedPart.Description)
                });
        }

        protected override string GetDataBinding(string propertyName)
        {
            // For example, SerialNumber becomes ReplacedParts.SerialNumber.
            return nameof(EventServiceReports.ReplacedParts) + "." + propertyName;
        }

        /// <summary>
        /// Unlike the fault check, every field counts here. A part with only a quantity, say 2, and
        /// nothing else is still kept, and a part is rejected only when all six fields are null or
        /// empty.
        /// </summary>
        private static bool IsValid(object part)
        {
            return !(string.IsNullOrEmpty(((ServiceEventReplacedPart)part).PartNumber) &&
                     string.IsNullOrEmpty(((ServiceEventReplacedPart)part).OldSerialNumber) &&
                     string.IsNullOrEmpty(((ServiceEventReplacedPart)part).SerialNumber) &&
                     string.IsNullOrEmpty(((ServiceEventReplacedPart)part).Source) && 
                     string.IsNullOrEmpty(((ServiceEventReplacedPart)part).Description) && 
                     string.IsNullOrEmpty(((ServiceEventReplacedPart)part).Quantity));
        }
    }
}
