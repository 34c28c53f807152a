/*
 * Bundles everything submitted in one drive registration: the drive entries, the registerer, the
 * end customer and channel companies, the site, a contact, and building and room placement. The
 * drive entries form a list, so one registration can cover several drives while company, site and
 * location are given once for all of them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using DRAVEVIO.BELVIVAN.Configuration;
using DRAVEVIO.BELVIVAN.Entities;
using DRAVEVIO.BELVIVAN.Entities.Entities;

namespace DRAVEVIO.Drives.DriveBase
{
    [DataContract(Name = "RegistrationDataContract", Namespace = Constants.ServiceNamespace)]
    public class RegistrationData
    {
        [DataMember(Name = "RegistrationInfo")]
        public List<RegistrationInfo> RegistrationInfo { get; set; }
        [DataMember(Name = "Registerer")]
        public Registerer Registerer { get; set; }
        /// <summary>
        /// EndCustomer and Channel share the RegistrationCompany type; only the member name tells
        /// the two roles apart.
        /// </summary>
        [DataMember(Name = "EndCustomer")]
        public RegistrationCompany EndCustomer { get; set; }
        [DataMember(Name = "Site")]
        public RegistrationSite Site { get; set; }
        [DataMember(Name = "Channel")]
        public RegistrationCompany Channel { get; set; }
        [DataMember(Name = "EndCustomerContact")]
        public Contact EndCustomerContact { get; set; }
        [DataMember(Name = "Building")]
        public Building Building { get; set; }
        [DataMember(Name = "Room")]
        public Room Room { get; set; }
    }
}
