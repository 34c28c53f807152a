using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace Core.CyvoFen.Model.FirmwareDataModel
{
    /// <summary>
    /// Gets or Sets AccessLevel
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AccessLevel
    {
        /// <summary>
        /// Enum Full for value: full
        /// </summary>
        [EnumMember(Value = "full")]
        Full = 1,

        /// <summary>
        /// Enum Download for value: download
        /// </summary>
        [EnumMember(Value = "download")]
        Download = 2
    }
}
