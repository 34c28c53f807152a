/*
 * Reports the outcome of a registration as the list of drives that were registered plus a list of
 * result messages.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using DRAVEVIO.BELVIVAN.Configuration;
using DRAVEVIO.BELVIVAN.Entities.Entities;

namespace DRAVEVIO.Drives.DriveBase
{
    [DataContract(Name = "RegistrationResultContract", Namespace = Constants.ServiceNamespace)]
    public class RegistrationResult
    {
        /// <summary>
        /// Starting with empty lists lets code add to them without null checks; DataContract
        /// deserialization does not run constructors, so a received message lacking these elements
        /// still leaves them null.
        /// </summary>
        public RegistrationResult()
        {
            RegisteredDrives = new List<RegisteredDrive>();
            Results = new List<Result>();
        }

        [DataMember(Name = "RegisteredDrives")]
        public List<RegisteredDrive> RegisteredDrives { get; set; }
        [DataMember(Name = "Results")]
        public List<Result> Results { get; set; }
    }
}
