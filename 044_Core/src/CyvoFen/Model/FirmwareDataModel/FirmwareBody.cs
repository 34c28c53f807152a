/*
 * Holds one firmware record on top of the description, state and availability kept by
 * FirmwarePatchBody, adding identity, product, name, version, release-notes and downloadable
 * fields. The constructor hands the three inherited values to the base and stores the rest itself.
 * Equality, hashing and the debug text all start from the base class result and then fold in Id,
 * Product, Name and Version only, so ReleaseNotes and IsDownloadable never affect them. JSON
 * output goes through Newtonsoft using the DataMember wire names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace Core.CyvoFen.Model.FirmwareDataModel
{
    /// <summary>
    /// Newtonsoft honours DataContract here, so only DataMember properties are written, under their
    /// Name values, and with EmitDefaultValue false a null string is left out of the JSON.
    /// </summary>
    [DataContract]
    public class FirmwareBody : FirmwarePatchBody, IEquatable<FirmwareBody>, IValidatableObject
    {
        /// <summary>
        /// Every parameter is optional and defaults to null, so the constructor also serves as a
        /// parameterless one; description, state and availability go to the base before the local
        /// fields are set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FirmwareBody(string id = default(string), string product = default(string), string name = default(string), string version = default(string), string releaseNotes = default(string), string isDownloadable = default(string), string description = default(string), FirmwarePatchBody.StateEnum? state = default(FirmwarePatchBody.StateEnum?), FirmwarePatchBody.AvailabilityEnum? availability = default(FirmwarePatchBody.AvailabilityEnum?)) : base(description, state, availability)
        {
            Id = id;
            Product = product;
            Name = name;
            Version = version;
            ReleaseNotes = releaseNotes;
            IsDownloadable = isDownloadable;
        }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Kept as a string and sent as "downloadable"; nothing in this class parses or checks its
        /// value.
        /// </summary>
        [DataMember(Name = "downloadable", EmitDefaultValue = false)]
        public string IsDownloadable
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        [DataMember(Name = "product", EmitDefaultValue = false)]
        public string Product
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Serialized as "release_notes" but, like IsDownloadable, ignored by Equals, GetHashCode
        /// and ToString.
        /// </summary>
        [DataMember(Name = "release_notes", EmitDefaultValue = false)]
        public string ReleaseNotes
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        [DataMember(Name = "version", EmitDefaultValue = false)]
        public string Version
        {
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(Object obj)
        {
            // Any object that is not a FirmwareBody becomes null through the as cast and so
            // compares unequal.
            return this.Equals(obj as FirmwareBody);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Equals(FirmwareBody other)
        {
            if (other == null)
                return false;

            // Each field matches when both sides are the same reference or both null through ==,
            // or when the left is non-null and string Equals agrees; a null on one side only fails
            // the group.
            return
                (
                    base.Equals(other) &&
                    (
                        Id == other.Id ||
                        Id != null &&
                        Id.Equals(other.Id)
                    ) &&
                    (
                        Name == other.Name ||
                        Name != null &&
                        Name.Equals(other.Name)
                    ) &&
                    (
                        Product == other.Product ||
                        Product != null &&
                        Product.Equals(other.Product)
                    ) &&
                    (
                        Version == other.Version ||
                        Version != null &&
                        Version.Equals(other.Version)
                    )
                );
        }

        /// <summary>
        /// Must stay in step with Equals: it uses the same four fields, so equal objects give equal
        /// hashes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            Int32 collapseIndicatorLine = 0;
            collapseIndicatorLine = base.GetHashCode();
            // Null fields are skipped rather than mixed in, and overflow wraps because arithmetic
            // is unchecked by default; for example, base 0, Id hash 5, Product null and Name hash
            // 2 give 5, then 5 * 59 + 2 = 297.
            if (Id != null)
            {
                collapseIndicatorLine = collapseIndicatorLine * 59 + Id.GetHashCode();
            }
            if (Product != null)
            {
                collapseIndicatorLine = collapseIndicatorLine * 59 + Product.GetHashCode();
            }
            if (Name != null)
            {
                collapseIndicatorLine = collapseIndicatorLine * 59 + Name.GetHashCode();
            }
            if (Version != null)
            {
                collapseIndicatorLine = collapseIndicatorLine * 59 + Version.GetHashCode();
            }
            return collapseIndicatorLine;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToJson()
        {
            // Indented output; null properties drop out because of EmitDefaultValue false.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class FirmwareBody {\n");
            // Puts two extra spaces after each newline of the base text so the inherited block
            // nests inside this one.
            sb.Append("  " + base.ToString().Replace("\n", "\n  ") + "\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  Product: ").Append(Product).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Version: ").Append(Version).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        IEnumerable<ValidationResult> System.ComponentModel.DataAnnotations.IValidatableObject.Validate(ValidationContext validationContext)
        {
            // This level adds no validation rules, so the result is always empty.
            yield break;
        }
    }
}
