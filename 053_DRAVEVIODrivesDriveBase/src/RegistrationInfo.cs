/*
 * Describes one drive within a registration, identified by its serial number, with start-up,
 * application, project, criticality and industry details.
 */
using System.Runtime.Serialization;

namespace DRAVEVIO.Drives.DriveBase
{
    [DataContract(Name = "RegistrationInfoContract", Namespace = Constants.ServiceNamespace)]
    public class RegistrationInfo
    {
        [DataMember(Name = "SerialNumber")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// StartUpDate is text rather than DateTime, so its date format is whatever the sender
        /// writes and nothing parses it here.
        /// </summary>
        [DataMember(Name = "StartUpDate")]
        public string StartUpDate { get; set; }

        [DataMember(Name = "ApplicationType")]
        public string ApplicationType { get; set; }

        [DataMember(Name = "CustomersDriveId")]
        public string CustomersDriveId { get; set; }

        [DataMember(Name = "ProjectReference")]
        public string ProjectReference { get; set; }

        [DataMember(Name = "CriticalityLevel")]
        public string CriticalityLevel { get; set; }

        [DataMember(Name = "IndustrySegment")]
        public string IndustrySegment { get; set; }
    }
}
