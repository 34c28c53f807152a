/*
 * Defines three user-related contracts: an access request with a person's contact and company
 * details, a profile of permission and status settings, and a short name, email and company
 * record. All members are plain strings except the profile's two status flags, so no format or
 * range is checked at this level. Wire names come from each [DataMember] Name, so C# properties
 * can be renamed without affecting messages, but changing a Name breaks existing callers.
 */
using System.Runtime.Serialization;

namespace DRAVEVIO.Drives.DriveBase
{
    /// <summary>
    /// Every member is a string with no validation, so an element missing from a message simply
    /// leaves its property null.
    /// </summary>
    [DataContract(Name = "UserAccessRequestContract", Namespace = Constants.ServiceNamespace)]
    public class UserAccessRequest
    {
        [DataMember(Name = "Firstname")]
        public string Firstname { get; set; }

        [DataMember(Name = "Lastname")]
        public string Lastname { get; set; }

        [DataMember(Name = "Email")]
        public string Email { get; set; }

        [DataMember(Name = "Phone")]
        public string Phone { get; set; }

        [DataMember(Name = "JobFunction")]
        public string JobFunction { get; set; }

        /// <summary>
        /// CompanyID is kept as text, so identifiers with leading zeros or letters pass through
        /// unchanged.
        /// </summary>
        [DataMember(Name = "CompanyID")]
        public string CompanyID { get; set; }

        [DataMember(Name = "CompanyType")]
        public string CompanyType { get; set; }

        [DataMember(Name = "CompanyName")]
        public string CompanyName { get; set; }

        [DataMember(Name = "CompanyCountry")]
        public string CompanyCountry { get; set; }

        [DataMember(Name = "CompanyCity")]
        public string CompanyCity { get; set; }

        [DataMember(Name = "CompanyAddress")]
        public string CompanyAddress { get; set; }

        [DataMember(Name = "CompanyPostal")]
        public string CompanyPostal { get; set; }

        [DataMember(Name = "CompanyRegion")]
        public string CompanyRegion { get; set; }

        [DataMember(Name = "CompanySegment")]
        public string CompanySegment { get; set; }

        [DataMember(Name = "AdditionalInfo")]
        public string AdditionalInfo { get; set; }
    }

    /// <summary>
    /// Unlike the other types here it has no [DataContract] attribute, so it declares neither a
    /// contract name nor the shared ServiceNamespace.
    /// </summary>
    public class DIBuserProfile
    {
        /// <summary>
        /// Permission-like settings such as CertifiedStartup and the download entries are held as
        /// strings, not booleans, so this type does not fix their allowed values.
        /// </summary>
        [DataMember(Name = "CertifiedStartup")]
        public string CertifiedStartup { get; set; }
        [DataMember(Name = "CompanyID")]
        public string CompanyID { get; set; }
        [DataMember(Name = "Country")]
        public string Country { get; set; }
        [DataMember(Name = "DownloadPuzzleOrders")]
        public string DownloadPuzzleOrders { get; set; }
        [DataMember(Name = "DownloadPuzzleSW")]
        public string DownloadPuzzleSW { get; set; }
        [DataMember(Name = "OemDistributorID")]
        public string OemDistributorID { get; set; }
        [DataMember(Name = "ProductFilter")]
        public string ProductFilter { get; set; }
        [DataMember(Name = "ReportAuthenticationFilter")]
        public string ReportAuthenticationFilter { get; set; }
        [DataMember(Name = "ServicePartnerID")]
        public string ServicePartnerID { get; set; }
        [DataMember(Name = "State")]
        public string State { get; set; }
        [DataMember(Name = "UserRole")]
        public string UserRole { get; set; }
        [DataMember(Name = "UserType")]
        public string UserType { get; set; }
        [DataMember(Name = "PDMdocuments")]
        public string PDMdocuments { get; set; }
        [DataMember(Name = "UserDisplayName")]
        public string UserDisplayName { get; set; }
        [DataMember(Name = "Email")]
        public string Email { get; set; }
        [DataMember(Name = "VerificationKey")]
        public string VerificationKey { get; set; }

        /// <summary>
        /// BlockStatus and ProfileStatus are the only non-string members; as bools they default to
        /// false when not set.
        /// </summary>
        [DataMember(Name = "BlockStatus")]
        public bool BlockStatus { get; set; }
        [DataMember(Name = "ProfileStatus")]
        public bool ProfileStatus { get; set; }

    }

    /// <summary>
    /// A minimal user record of name, email and company name, much lighter than the profile above.
    /// </summary>
    [DataContract(Name = "UserContract", Namespace = Constants.ServiceNamespace)]
    public class User
    {
        [DataMember(Name = "Name")]
        public string Name { get; set; }
        [DataMember(Name = "Email")]
        public string Email { get; set; }
        [DataMember(Name = "CompanyName")]
        public string CompanyName { get; set; }
    }
}
