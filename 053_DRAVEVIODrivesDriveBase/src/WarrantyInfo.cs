/*
 * Gives a drive's warranty as standard and additional start and end dates plus an overall end, all
 * as strings.
 */
using System.Runtime.Serialization;

namespace DRAVEVIO.Drives.DriveBase
{
    [DataContract(Name = "WarrantyInfoContract", Namespace = Constants.ServiceNamespace)]
    public class WarrantyInfo
    {
        /// <summary>
        /// Dates are strings, so nothing here parses or compares them, and an absent period is just
        /// null values.
        /// </summary>
        [DataMember(Name = "WarrantyEnd")]
        public string WarrantyEnd { get; set; }

        [DataMember(Name = "StandardWarrantyStart")]
        public string StandardWarrantyStart { get; set; }

        [DataMember(Name = "StandardWarrantyEnd")]
        public string StandardWarrantyEnd { get; set; }

        [DataMember(Name = "AdditionalWarrantyStart")]
        public string AdditionalWarrantyStart { get; set; }

        [DataMember(Name = "AdditionalWarrantyEnd")]
        public string AdditionalWarrantyEnd { get; set; }
    }
}
