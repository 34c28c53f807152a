using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Core.CyvoFen.Model.FirmwareDataModel
{
    /// <summary>
    /// A firmware as the service returns it: the firmware body, its release date and, when asked
    /// for, its authorizations.
    /// </summary>
    [DataContract]
    public class FirmwareResponse : FirmwareBody
    {
        [DataMember(Name = "release_date", EmitDefaultValue = false)]
        public string ReleaseDate { get; set; }

        [DataMember(Name = "authorizations", EmitDefaultValue = false)]
        public List<FirmwareAuthorizationGroup> Authorizations { get; set; }
    }

    /// <summary>
    /// One page of firmwares.
    /// </summary>
    [DataContract]
    public class FirmwareListResponse
    {
        [DataMember(Name = "items", EmitDefaultValue = false)]
        public List<FirmwareResponse> Items { get; set; }
    }

    /// <summary>
    /// The authorization groups of a firmware.
    /// </summary>
    [DataContract]
    public class FirmwareAuthorizationsResponse
    {
        [DataMember(Name = "items", EmitDefaultValue = false)]
        public List<FirmwareAuthorizationGroup> Items { get; set; }
    }

    /// <summary>
    /// Grants a group access to a firmware.
    /// </summary>
    [DataContract]
    public class FirmwareAuthorizationPostBody
    {
        [DataMember(Name = "group_id", EmitDefaultValue = false)]
        public string GroupId { get; set; }

        [DataMember(Name = "access_level", EmitDefaultValue = false)]
        public AccessLevel? AccessLevel { get; set; }
    }
}
