/*
 * Describes the site where registered drives are installed: its identifiers, the end customer it
 * belongs to, its postal address and its map coordinates.
 */
using System.Runtime.Serialization;

namespace DRAVEVIO.Drives.DriveBase
{
    [DataContract(Name = "RegistrationSiteContract", Namespace = Constants.ServiceNamespace)]
    public class RegistrationSite
    {
        /// <summary>
        /// ID, EndCustomerId, ServISID and OperatorGUID are all strings, so this type enforces no
        /// identifier format.
        /// </summary>
        [DataMember(Name = "ID")]
        public string ID { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "Description")]
        public string Description { get; set; }

        [DataMember(Name = "EndCustomerId")]
        public string EndCustomerId { get; set; }

        [DataMember(Name = "ServISID")]
        public string ServISID { get; set; }

        [DataMember(Name = "OperatorGUID")]
        public string OperatorGUID { get; set; }

        [DataMember(Name = "StreetAddress")]
        public string StreetAddress { get; set; }

        [DataMember(Name = "City")]
        public string City { get; set; }

        [DataMember(Name = "PostalCode")]
        public string PostalCode { get; set; }

        [DataMember(Name = "Region")]
        public string Region { get; set; }

        [DataMember(Name = "Country")]
        public string Country { get; set; }

        /// <summary>
        /// Coordinates are held as strings, so a value like 60.17 arrives exactly as the sender
        /// formatted it and needs parsing before any numeric use.
        /// </summary>
        [DataMember(Name = "CoordinateLatitude")]
        public string CoordinateLatitude { get; set; }

        [DataMember(Name = "CoordinateLongitude")]
        public string CoordinateLongitude { get; set; }
    }
}
