using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRAVEVIO.Drives.DriveBase
{
    /// <summary>
    /// A drive as the installed base returns it: its identity, dates, warranty ends, end customer
    /// and the maintenance kits due. Dates are kept as strings; parsing is left to the receiver.
    /// </summary>
    [DataContract(Name = "DriveContract", Namespace = Constants.ServiceNamespace)]
    public class Drive
    {
        [DataMember(Name = "SerialNumber")]
        public string SerialNumber { get; set; }

        [DataMember(Name = "ShortTypeCode")]
        public string ShortTypeCode { get; set; }

        [DataMember(Name = "LongTypeCode")]
        public string LongTypeCode { get; set; }

        [DataMember(Name = "ManufacturerGUID")]
        public string ManufacturerGUID { get; set; }

        [DataMember(Name = "ManufacturingDate")]
        public string ManufacturingDate { get; set; }

        [DataMember(Name = "DeliveryDate")]
        public string DeliveryDate { get; set; }

        [DataMember(Name = "CommissioningDate")]
        public string CommissioningDate { get; set; }

        [DataMember(Name = "DriveStatus")]
        public string DriveStatus { get; set; }

        [DataMember(Name = "StandardWarrantyEnd")]
        public string StandardWarrantyEnd { get; set; }

        [DataMember(Name = "AdditionalWarrantyEnd")]
        public string AdditionalWarrantyEnd { get; set; }

        [DataMember(Name = "ApplicationCode")]
        public string ApplicationCode { get; set; }

        [DataMember(Name = "EndCustomer")]
        public EndCustomer EndCustomer { get; set; }

        [DataMember(Name = "PMKits")]
        public List<PMKit> PMKits { get; set; }
    }

    /// <summary>
    /// The customer that runs a drive.
    /// </summary>
    [DataContract(Name = "EndCustomerContract", Namespace = Constants.ServiceNamespace)]
    public class EndCustomer
    {
        [DataMember(Name = "IndustrySegment")]
        public string IndustrySegment { get; set; }
    }
}
