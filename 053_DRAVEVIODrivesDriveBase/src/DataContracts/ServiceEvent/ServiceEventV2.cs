/*
 * Extends the base service event contract with a list of installed material codes, the same
 * element DriveComposerServiceEvent carries, under its own contract name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using DRAVEVIO.Drives.DriveBase.DataContracts;
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;

namespace DRAVEVIO.Drives.DriveBase.DataContracts.ServiceEvent
{
    [DataContract(Namespace = "http://schemas.drivebase.example/2015/10/02/", Name = "ServiceEventV2Contract")]
    public class ServiceEventV2 : DRAVEVIO.Drives.DriveBase.ServiceEvent
    {
        /// <summary>
        /// DataContractSerializer writes base members first, so this element follows all inherited
        /// ones in the XML.
        /// </summary>
        [DataMember(Name = "MaterialCodeInstalled", IsRequired = false)]
        public List<MaterialCodeInstalled> MaterialCodeInstalled { get; set; }
    }
}
