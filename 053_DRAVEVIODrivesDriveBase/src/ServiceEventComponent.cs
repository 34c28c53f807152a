/*
 * Defines the nested contracts a ServiceEvent is built from: the fault found, the engineer,
 * replaced parts, the service provider, the site, the end customer and the warranty details, plus
 * a value-and-display pair and a material-code record. Each is a flat set of properties with no
 * logic, so values are not checked here; booleans default to false and strings to null when a
 * message leaves them out. ServiceEventEndCustomer spells out its attribute types and namespace in
 * full instead of using the shared constant.
 */
using System;
using System.Runtime.Serialization;

namespace DRAVEVIO.Drives.DriveBase
{
    [DataContract(Name = "ServiceEventFaultContract", Namespace = Constants.ServiceNamespace)]
    public class ServiceEventFault
    {
        [DataMember(Name = "ProductType")]
        public string ProductType { get; set; }

        [DataMember(Name = "Description")]
        public string Description { get; set; }

        [DataMember(Name = "OtherDescription")]
        public string OtherDescription { get; set; }

        [DataMember(Name = "RootCause")]
        public string RootCause { get; set; }

        /// <summary>
        /// NotFound is a bool, so a message that omits it reads as false.
        /// </summary>
        [DataMember(Name = "NotFound")]
        public bool NotFound { get; set; }
    }

    [DataContract(Name = "ServiceEventFieldServiceEngineerContract", Namespace = Constants.ServiceNamespace)]
    public class ServiceEventFieldServiceEngineer
    {
        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "Email")]
        public string Email { get; set; }
    }

    /// <summary>
    /// Pairs a material code and its type with two flags: whether it is installed and whether it
    /// has a long-life fan.
    /// </summary>
    [DataContract(Name = "MaterialCodeInstalledContract", Namespace = Constants.ServiceNamespace)]
    public class MaterialCodeInstalled
    {
        [DataMember(Name = "Type")]
        public string Type { get; set; }

        [DataMember(Name = "MaterialCode")]
        public string MaterialCode { get; set; }

        [DataMember(Name = "Installed")]
        public bool Installed { get; set; }

        [DataMember(Name = "LongLifeFan")]
        public bool LongLifeFan { get; set; }
    }

    [DataContract(Name = "ServiceEventReplacedPartContract", Namespace = Constants.ServiceNamespace)]
    public class ServiceEventReplacedPart
    {
        [DataMember(Name = "PartNumber")]
        public string PartNumber { get; set; }

        [DataMember(Name = "Description")]
        public string Description { get; set; }

        [DataMember(Name = "OldSerialNumber")]
        public string OldSerialNumber { get; set; }

        [DataMember(Name = "SerialNumber")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Quantity is a string, so a value such as 2 arrives as text and must be parsed before any
        /// arithmetic.
        /// </summary>
        [DataMember(Name = "Quantity")]
        public string Quantity { get; set; }

        [DataMember(Name = "Source")]
        public string Source { get; set; }
    }

    /// <summary>
    /// Has the same five members as the start of ServiceEventEndCustomer, which adds
    /// IndustrySegment and PostalCode.
    /// </summary>
    [DataContract(Name = "ServiceEventServiceProviderContract", Namespace = Constants.ServiceNamespace)]
    public class ServiceEventServiceProvider
    {
        [DataMember(Name = "CompanyId")]
        public string CompanyId { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "Country")]
        public string Country { get; set; }

        [DataMember(Name = "Region")]
        public string Region { get; set; }

        [DataMember(Name = "City")]
        public string City { get; set; }
    }

    /// <summary>
    /// Unlike RegistrationSite, the address here is one string rather than split into street, city,
    /// postal code and region.
    /// </summary>
    [DataContract(Name = "ServiceEventSiteContract", Namespace = Constants.ServiceNamespace)]
    public class ServiceEventSite
    {
        [DataMember(Name = "SiteId")]
        public string SiteId { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "Address")]
        public string Address { get; set; }

        [DataMember(Name = "ServISID")]
        public string ServISID { get; set; }
    }

    /// <summary>
    /// Holds a value with its display text; ServiceEvent.EventType itself is a plain string, not
    /// this type.
    /// </summary>
    [DataContract(Name = "ServiceEventTypeContract", Namespace = Constants.ServiceNamespace)]
    public class ServiceEventType
    {
        [DataMember(Name = "DisplayValue")]
        public string DisplayValue { get; set; }

        [DataMember(Name = "Value")]
        public string Value { get; set; }        
    }

    [DataContract(Name = "ServiceEventWarrantyContract", Namespace = Constants.ServiceNamespace)]
    public class ServiceEventWarranty
    {
        /// <summary>
        /// RunningHours is text, so a figure like 12000 is not checked as a number here.
        /// </summary>
        [DataMember(Name = "RunningHours")]
        public string RunningHours { get; set; }

        [DataMember(Name = "OtherNotes")]
        public string OtherNotes { get; set; }

        /// <summary>
        /// The four claim flags default to false, so an omitted flag cannot be told apart from an
        /// explicit false.
        /// </summary>
        [DataMember(Name = "InstalledAppropriately")]
        public bool InstalledAppropriately { get; set; }

        [DataMember(Name = "DriveRepairedBefore")]
        public bool DriveRepairedBefore { get; set; }

        [DataMember(Name = "SWUpdated")]
        public bool SWUpdated { get; set; }

        [DataMember(Name = "ClaimFromCustomer")]
        public bool ClaimFromCustomer { get; set; }

        [DataMember(Name = "ReponsibleUnit")]
        public string ReponsibleUnit { get; set; }

        /// <summary>
        /// DateOfRepair is a non-nullable DateTime, so a warranty without a repair date holds
        /// DateTime.MinValue.
        /// </summary>
        [DataMember(Name = "DateOfRepair")]
        public DateTime DateOfRepair { get; set; }
    }
    #region ServiceEventEndCustomer

    /// <summary>
    /// The namespace literal must stay equal to Constants.ServiceNamespace, or this contract lands
    /// in a different XML namespace from the rest of the event.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "ServiceEventEndCustomerContract", Namespace = "http://schemas.drivebase.example/2015/10/02/")]
    public class ServiceEventEndCustomer
    {
        [System.Runtime.Serialization.DataMemberAttribute(Name = "CompanyId")]
        public string CompanyId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "Name")]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "Country")]
        public string Country { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "Region")]
        public string Region { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "City")]
        public string City { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "IndustrySegment")]
        public string IndustrySegment { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "PostalCode")]
        public string PostalCode { get; set; }


    }
    #endregion ServiceEventEndCustomer
}
