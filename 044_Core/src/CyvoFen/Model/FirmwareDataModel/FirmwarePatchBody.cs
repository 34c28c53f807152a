/*
 * Data contract of the editable firmware fields, a description, a state and an availability, each
 * optional so a body can carry only the fields to change. Newtonsoft.Json writes it with the data
 * member names and the enum member values; instances compare field by field and print as text for
 * logs.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Core.CyvoFen.Model.FirmwareDataModel
{
    /// <summary>
    /// The fields of a firmware that a PATCH may change; the base of FirmwareBody and
    /// FirmwareResponse.
    /// </summary>
    [DataContract]
    public class FirmwarePatchBody : IEquatable<FirmwarePatchBody>
    {
        /// <summary>
        /// Written and read as the EnumMember text, "draft" or "published", not as a number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StateEnum
        {
            /// <summary>
            /// Numbering starts at 1, so the default value 0 is no named state.
            /// </summary>
            [EnumMember(Value = "draft")]
            Draft = 1,

            [EnumMember(Value = "published")]
            Published = 2
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum AvailabilityEnum
        {
            [EnumMember(Value = "public")]
            Public = 1,

            [EnumMember(Value = "restricted")]
            Restricted = 2
        }

        public FirmwarePatchBody(string description = default(string), StateEnum? state = default(StateEnum?), AvailabilityEnum? availability = default(AvailabilityEnum?))
        {
            Description = description;
            State = state;
            Availability = availability;
        }

        /// <summary>
        /// EmitDefaultValue false makes Newtonsoft.Json leave a null property out of the JSON, so
        /// an unset field is not sent as null.
        /// </summary>
        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        [DataMember(Name = "state", EmitDefaultValue = false)]
        public StateEnum? State { get; set; }

        [DataMember(Name = "availability", EmitDefaultValue = false)]
        public AvailabilityEnum? Availability { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as FirmwarePatchBody);
        }

        public bool Equals(FirmwarePatchBody other)
        {
            return other != null && Description == other.Description && State == other.State && Availability == other.Availability;
        }

        public override int GetHashCode()
        {
            // Null fields are skipped; with only State set to Draft the hash is 41 * 59 + 1 =
            // 2420, and equal bodies always give equal hashes.
            int hash = 41;
            if (Description != null) hash = hash * 59 + Description.GetHashCode();
            if (State != null) hash = hash * 59 + State.GetHashCode();
            if (Availability != null) hash = hash * 59 + Availability.GetHashCode();
            return hash;
        }

        public virtual string ToJson()
        {
            // Serializes the runtime type, so a derived instance includes its own members too.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class FirmwarePatchBody {\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  State: ").Append(State).Append("\n");
            sb.Append("  Availability: ").Append(Availability).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
    }
}
