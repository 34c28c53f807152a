/*
 * Holds one authorization group: the group's id and name plus its organization's id, name and
 * guid, each keyed by the snake_case name in its DataMember attribute.
 */
using Newtonsoft.Json;

namespace Core.CyvoFen.Model.FirmwareDataModel
{
    /// <summary>
    /// DataContract means DataContractSerializer writes only the DataMember members, and it omits
    /// any that are null.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class FirmwareAuthorizationGroup
    {
        [System.Runtime.Serialization.DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "organization_id", EmitDefaultValue = false)]
        public string Organization_id { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "organization_name", EmitDefaultValue = false)]
        public string Organization_name { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "organization_guid", EmitDefaultValue = false)]
        public string Organization_guid { get; set; }

    }
}
