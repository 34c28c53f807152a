/*
 * Carries one outcome message as a code plus readable description; RegistrationResult returns a
 * list of these.
 */
using System.Runtime.Serialization;

namespace DRAVEVIO.Drives.DriveBase
{
    [DataContract(Name = "ResultContract", Namespace = Constants.ServiceNamespace)]
    public class Result
    {
        [DataMember(Name = "Description")]
        public string Description { get; set; }

        [DataMember(Name = "MessageCode")]
        public string MessageCode { get; set; }
    }
}
