/*
 * Holds one entry of an enumeration parameter: a value and name pair, with an optional meaning and
 * comment. Parse reads text of the form "value = name", and ToString writes the same form, so a
 * pair written out parses back to the same value and name. When value and name are equal, ToString
 * prints the text once, and Parse turns that back into an equal pair. The ColumnIndex attributes
 * set the column order of the four properties, and ColumnIndexes repeats those numbers as
 * constants.
 */
namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using DRAVEVIO.DriveStartup.Utils;

    [Serializable]
    public class EnumValue : ICloneable
    {
        public static readonly UnknownValue Unknown = new UnknownValue();

        private string comment;
        private string meaning;
        private string name;
        private string value;

        public EnumValue()
        {
            // The chained assignment sets Meaning, Name and Value to empty strings, while Comment
            // stays null.
            string empty = this.Meaning = string.Empty;
            this.Name = empty;
            this.Value = empty;
        }

        /// <summary>
        /// The one-argument form uses the same text for value and name, so ToString prints it only
        /// once.
        /// </summary>
        public EnumValue(string value) : this(value, value)
        {
        }

        public EnumValue(string value, string name)
        {
            this.Value = value;
            this.Name = name;
        }

        [ColumnIndex(3), Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        public virtual string Comment
        {
            get { return this.comment; }

            set { this.comment = value; }
        }

        [ColumnIndex(2)]
        public virtual string Meaning
        {
            get { return this.meaning; }

            set { this.meaning = value; }
        }

        [ColumnIndex(0)]
        public virtual string Name
        {
            get { return this.name; }

            set { this.name = value; }
        }

        [ColumnIndex(1)]
        public virtual string Value
        {
            get { return this.value; }

            set { this.value = value; }
        }

        public static EnumValue Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return new EnumValue();
            }

            // Only the first "=" splits the text, so "3 = Fast = x" gives value "3" and name "Fast
            // = x".
            int separatorIndex = text.IndexOf("=");

            if (separatorIndex == -1)
            {
                return new EnumValue(text);
            }

            // Text that starts with "=" has no value part, so the whole entry comes back empty and
            // any name is dropped.
            if (separatorIndex == 0)
            {
                return new EnumValue();
            }

            string rawValue = text.Substring(0, separatorIndex).Trim();
            text = text.Substring(separatorIndex + "=".Length).Trim();

            return new EnumValue(rawValue, text);
        }

        public virtual object Clone()
        {
            // The four fields are immutable strings, so changing a property on the clone leaves
            // the original unchanged.
            return base.MemberwiseClone();
        }

        public override string ToString()
        {
            return ToString(this.Value, this.Name);
        }

        public static string ToString(string value, string name)
        {
            // For example, ("Fast", "Fast") gives "Fast", while ("3", "Fast") gives "3 = Fast".
            if (value == name)
            {
                return name;
            }

            return string.Format("{0} {2} {1}", value, name, "=");
        }

        public class ColumnIndexes
        {
            public const int Comment = 3;
            public const int Meaning = 2;
            public const int Name = 0;
            public const int Value = 1;
        }
    }
}
