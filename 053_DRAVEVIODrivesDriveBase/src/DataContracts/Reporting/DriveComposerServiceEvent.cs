/*
 * Holds the contracts for reporting a service event. DriveComposerServiceEvent is the root and
 * nests party, site, part, fault and warranty objects, plus an OnSiteActivities block. That block
 * groups the visit start, a Commissioning checklist, a list of Fault entries and attachments. All
 * members are optional, so what a reader gets for a missing element depends on its type: null for
 * strings, classes and lists, and default values for DateTime and bool.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace DRAVEVIO.Drives.DriveBase.DataContracts.Reporting
{
    [DataContract(Namespace = "http://schemas.drivebase.example/2015/10/02/", Name = "DriveComposerServiceEventContract")]
    public class DriveComposerServiceEvent
    {
        [DataMember(Name = "ProductCategoryCID", IsRequired = false)]
        public string ProductCategoryCID { get; set; }
        [DataMember(Name = "ProductFamilyCID", IsRequired = false)]
        public string ProductFamilyCID { get; set; }
        [DataMember(Name = "ProductTypeCID", IsRequired = false)]
        public string ProductTypeCID { get; set; }
        [DataMember(Name = "CID", IsRequired = false)]
        public string CID { get; set; }
        [DataMember(Name = "EventType", IsRequired = false)]
        public string EventType { get; set; }
        [DataMember(Name = "SerialNumber", IsRequired = false)]
        public string SerialNumber { get; set; }
        [DataMember(Name = "TypeCode", IsRequired = false)]
        public string TypeCode { get; set; }
        /// <summary>
        /// Non-nullable, so an event sent without a reporting date reads back as DateTime.MinValue;
        /// CommissioningDate below is nullable and stays null instead.
        /// </summary>
        [DataMember(Name = "ReportingDate", IsRequired = false)]
        public DateTime ReportingDate { get; set; }
        [DataMember(Name = "CommissioningDate", IsRequired = false)]
        public DateTime? CommissioningDate { get; set; }
        [DataMember(Name = "ApplicationType", IsRequired = false)]
        public string ApplicationType { get; set; }
        [DataMember(Name = "ServiceProvider", IsRequired = false)]
        public ServiceEventServiceProvider ServiceProvider { get; set; }
        [DataMember(Name = "FieldServiceEngineer", IsRequired = false)]
        public ServiceEventFieldServiceEngineer FieldServiceEngineer { get; set; }
        [DataMember(Name = "EndCustomer", IsRequired = false)]
        public ServiceEventEndCustomer EndCustomer { get; set; }
        [DataMember(Name = "Site", IsRequired = false)]
        public ServiceEventSite Site { get; set; }
        [DataMember(Name = "POLReference", IsRequired = false)]
        public string POLReference { get; set; }
        /// <summary>
        /// A missing element leaves the list null, not empty, so code walking ReplacedParts has to
        /// test for null first.
        /// </summary>
        [DataMember(Name = "ReplacedParts", IsRequired = false)]
        public List<ServiceEventReplacedPart> ReplacedParts { get; set; }
        [DataMember(Name = "Fault", IsRequired = false)]
        public ServiceEventFault Fault { get; set; }
        [DataMember(Name = "Warranty", IsRequired = false)]
        public ServiceEventWarranty Warranty { get; set; }
        /// <summary>
        /// Held as a string, unlike ReportingDate, so no date format is checked when reading.
        /// </summary>
        [DataMember(Name = "Created", IsRequired = false)]
        public string Created { get; set; }
        [DataMember(Name = "Description", IsRequired = false)]
        public string Description { get; set; }
        /// <summary>
        /// The blank line does not detach the attribute; it still applies to the property below, as
        /// does the attribute on OnSiteActivities.
        /// </summary>
        [DataMember(Name = "MaterialCodeInstalled", IsRequired = false)]

        public List<MaterialCodeInstalled> MaterialCodeInstalled { get; set; }
        [DataMember(Name = "OnSiteActivities", IsRequired = false)]
        
        public OnSiteActivities OnSiteActivities { get; set; }
    }
    /// <summary>
    /// Serialized under the name FaultContract. The event's own Fault member uses
    /// ServiceEventFault, while this class is what OnSiteActivities.Faults holds.
    /// </summary>
    [DataContract(Namespace = "http://schemas.drivebase.example/2015/10/02/", Name = "FaultContract")]
    public class Fault
    {
        [DataMember(Name = "Date", IsRequired = false)]
        public DateTime Date { get; set; }
        [DataMember(Name = "Code", IsRequired = false)]
        public string Code { get; set; }
        [DataMember(Name = "WarrantyOrderNumber", IsRequired = false)]
        public string WarrantyOrderNumber { get; set; }
        [DataMember(Name = "Description", IsRequired = false)]
        public string Description { get; set; }

    }
    /// <summary>
    /// Each flag defaults to false, so a message that omits a step reads the same as one that
    /// reports the step as not done.
    /// </summary>
    [DataContract(Namespace = "http://schemas.drivebase.example/2015/10/02/", Name = "CommissioningContract")]
    public class Commissioning
    {
        [DataMember(Name = "MechanicalInstallationDone", IsRequired = false)]
        public bool MechanicalInstallationDone { get; set; }
        [DataMember(Name = "ElectricalInstallationDone", IsRequired = false)]
        public bool ElectricalInstallationDone { get; set; }
        [DataMember(Name = "IdRunDone", IsRequired = false)]
        public bool IdRunDone { get; set; }
    }
    [DataContract(Namespace = "http://schemas.drivebase.example/2015/10/02/", Name = "OnSiteActivitiesContract")]
    public class OnSiteActivities
    {
        /// <summary>
        /// Non-nullable like ReportingDate, so an omitted start date becomes DateTime.MinValue.
        /// </summary>
        [DataMember(Name = "ServiceVisitStartDate", IsRequired = false)]
        public DateTime ServiceVisitStartDate { get; set; }
        [DataMember(Name = "Commissioning", IsRequired = false)]
        public Commissioning Commissioning { get; set; }
        [DataMember(Name = "Faults", IsRequired = false)]
        public List<Fault> Faults { get; set; }
        /// <summary>
        /// Uses the same Attachment type as FirmwareUpdate, so a visit can carry several
        /// attachments where a firmware update carries one.
        /// </summary>
        [DataMember(Name = "Attachments", IsRequired = false)]
        public List<Attachment> Attachments { get; set; }

    }
}
