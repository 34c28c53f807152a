/*
 * Describes a firmware compatibility document as plain data classes with no logic. A root object
 * holds an array of versioned items, an array of revocation entries and a total count, and each
 * item holds its own element and license entries. Every property only stores and returns its
 * backing field, and its DataMember attribute gives the lowercase key used on the wire.
 * EmitDefaultValue = false on each member asks the serializer to skip values equal to their type's
 * default, so null arrays and strings, zero counts and unset dates are left out of the output.
 */
using System;

namespace Core.CyvoFen.Model.FirmwareDataModel
{
    /// <summary>
    /// Root of the document. No constructor creates Items or Revocations, so both stay null until
    /// set or read in, and callers should check for null before iterating.
    /// </summary>
    public class CompatibilityFirmware
    {

        private Item[] itemsField;

        private Revocation[] revocationsField;

        private int totalCountField;

        [System.Runtime.Serialization.DataMember(Name = "items", EmitDefaultValue = false)]
        public Item[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }

        [System.Runtime.Serialization.DataMember(Name = "revocations", EmitDefaultValue = false)]
        public Revocation[] Revocations
        {
            get
            {
                return this.revocationsField;
            }
            set
            {
                this.revocationsField = value;
            }
        }

        /// <summary>
        /// Nothing here ties TotalCount to Items.Length. Because 0 is the int default, a count of 0
        /// is omitted on output, and a reader then sees no totalCount key at all.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "totalCount", EmitDefaultValue = false)]
        public int TotalCount
        {
            get
            {
                return this.totalCountField;
            }
            set
            {
                this.totalCountField = value;
            }
        }
    }

    /// <summary>
    /// One element entry of an item, made of four strings keyed format, id, target and type. It has
    /// the same shape and wire names as License but is a separate type, so a change to one is not
    /// carried over to the other.
    /// </summary>
    public class ElementList
    {

        private string formatField;

        private string idField;

        private string targetField;

        private string typeField;

        [System.Runtime.Serialization.DataMember(Name = "format", EmitDefaultValue = false)]
        public string Format
        {
            get
            {
                return this.formatField;
            }
            set
            {
                this.formatField = value;
            }
        }

        [System.Runtime.Serialization.DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        [System.Runtime.Serialization.DataMember(Name = "target", EmitDefaultValue = false)]
        public string Target
        {
            get
            {
                return this.targetField;
            }
            set
            {
                this.targetField = value;
            }
        }

        [System.Runtime.Serialization.DataMember(Name = "type", EmitDefaultValue = false)]
        public string Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }
    }

    public class Item
    {

        private ElementList[] elementsField;

        private License[] licensesField;

        private string versionField;

        /// <summary>
        /// Elements and Licenses are the nested arrays of an Item, and either may be null when
        /// absent from the input. An empty array is not the default value of null, so it is still
        /// written out.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "elements", EmitDefaultValue = false)]
        public ElementList[] Elements
        {
            get
            {
                return this.elementsField;
            }
            set
            {
                this.elementsField = value;
            }
        }

        [System.Runtime.Serialization.DataMember(Name = "licenses", EmitDefaultValue = false)]
        public License[] Licenses
        {
            get
            {
                return this.licensesField;
            }
            set
            {
                this.licensesField = value;
            }
        }

        /// <summary>
        /// Version is kept as an unparsed string, so ordering is textual: with ordinal comparison
        /// "10" sorts before "9", because '1' comes before '9'.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "version", EmitDefaultValue = false)]
        public string Version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }
    }

    public class License
    {

        private string formatField;

        private string idField;

        private string targetField;

        private string typeField;

        [System.Runtime.Serialization.DataMember(Name = "format", EmitDefaultValue = false)]
        public string Format
        {
            get
            {
                return this.formatField;
            }
            set
            {
                this.formatField = value;
            }
        }

        [System.Runtime.Serialization.DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        [System.Runtime.Serialization.DataMember(Name = "target", EmitDefaultValue = false)]
        public string Target
        {
            get
            {
                return this.targetField;
            }
            set
            {
                this.targetField = value;
            }
        }

        [System.Runtime.Serialization.DataMember(Name = "type", EmitDefaultValue = false)]
        public string Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }
    }

    public class Revocation
    {

        private System.DateTime startTimeField;

        private string thumbprintField;

        /// <summary>
        /// StartTime is a plain DateTime, not a nullable one, so a missing value holds
        /// DateTime.MinValue. That is also its default, so an unset start time is dropped on output
        /// rather than written.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "startTime", EmitDefaultValue = false)]
        public System.DateTime StartTime
        {
            get
            {
                return this.startTimeField;
            }
            set
            {
                this.startTimeField = value;
            }
        }

        /// <summary>
        /// The setter stores the thumbprint exactly as given, with no change to case or separators.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "thumbprint", EmitDefaultValue = false)]
        public string Thumbprint
        {
            get
            {
                return this.thumbprintField;
            }
            set
            {
                this.thumbprintField = value;
            }
        }
    }
}
