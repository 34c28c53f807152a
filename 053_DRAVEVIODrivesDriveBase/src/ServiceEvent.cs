/*
 * Records one service event on a drive: the product and unit concerned, when it was reported and
 * commissioned, who carried it out, where and for whom, which parts were replaced, what fault was
 * found and how warranty applies. The nested sections are separate contracts, so any of them can
 * be left null when it does not apply.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRAVEVIO.Drives.DriveBase
{
    [DataContract(Name = "ServiceEventContract", Namespace = Constants.ServiceNamespace)]
    public class ServiceEvent
    {
        [DataMember(Name = "ProductCategoryCID")]
        public string ProductCategoryCID { get; set; }

        [DataMember(Name = "ProductFamilyCID")]
        public string ProductFamilyCID { get; set; }

        [DataMember(Name = "ProductTypeCID")]
        public string ProductTypeCID { get; set; }

        [DataMember(Name = "CID")]
        public string CID { get; set; }

        [DataMember(Name = "EventType")]
        public string EventType { get; set; }

        [DataMember(Name = "SerialNumber")]
        public string SerialNumber { get; set; }

        [DataMember(Name = "TypeCode")]
        public string TypeCode { get; set; }

        /// <summary>
        /// ReportingDate is a non-nullable DateTime, so when unset it holds DateTime.MinValue
        /// rather than being absent.
        /// </summary>
        [DataMember(Name = "ReportingDate")]
        public DateTime ReportingDate { get; set; }

        /// <summary>
        /// Nullable, so an event can omit the commissioning date, unlike ReportingDate.
        /// </summary>
        [DataMember(Name = "CommissioningDate")]
        public DateTime? CommissioningDate { get; set; }

        [DataMember(Name = "ApplicationType")]
        public string ApplicationType { get; set; }

        [DataMember(Name = "ServiceProvider")]
        public ServiceEventServiceProvider ServiceProvider { get; set; }

        [DataMember(Name = "FieldServiceEngineer")]
        public ServiceEventFieldServiceEngineer FieldServiceEngineer { get; set; }

        [DataMember(Name = "EndCustomer")]
        public ServiceEventEndCustomer EndCustomer { get; set; }

        [DataMember(Name = "Site")]
        public ServiceEventSite Site { get; set; }

        [DataMember(Name = "POLReference")]
        public string POLReference { get; set; }

        /// <summary>
        /// A list, so one event can record any number of replaced parts, including none.
        /// </summary>
        [DataMember(Name = "ReplacedParts")]
        public List<ServiceEventReplacedPart> ReplacedParts { get; set; }

        [DataMember(Name = "Fault")]
        public ServiceEventFault Fault { get; set; }

        [DataMember(Name = "Warranty")]
        public ServiceEventWarranty Warranty { get; set; }

        /// <summary>
        /// Created is a string while ReportingDate is a DateTime, so the two dates are formatted
        /// and handled differently.
        /// </summary>
        [DataMember(Name = "Created")]
        public string Created { get; set; }

        [DataMember(Name = "Description")]
        public string Description { get; set; }
    }
}
