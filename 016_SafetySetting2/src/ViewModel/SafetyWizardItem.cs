/*
 * Describes one wizard field: its ID, caption, type, data source, heading level, and flags for
 * mandatory, auto-fill, editable and omit-on-print-when-empty. Value holds the entered data and
 * IsModified records whether a meaningful value has been set. Both carry XmlIgnore, so XML
 * serialization keeps the field definition but not its input, and a deserialized item starts with
 * Value null and IsModified false.
 */
using System;
using System.Xml.Serialization;

namespace SafetySetting2.ViewModel
{
    public class SafetyWizardItem
    {
        [XmlIgnore]
        private object value;

        private string caption;

        private string dataSource;

        private uint headingLevel;

        private bool isAutoFill;

        private bool isEditable;

        private bool isMandatory;

        private bool isModified;

        private string itemID;

        private bool omitPrintEmpty;

        private string type;

        /// <summary>
        /// Strings default to empty rather than null, HeadingLevel to 3 and IsEditable to true.
        /// Assigning null to Value has no effect because the setter ignores null, so value stays as
        /// set on the line above.
        /// </summary>
        public SafetyWizardItem()
        {
            value = null;
            Value = null;
            IsModified = false;
            ItemID = string.Empty;
            Caption = string.Empty;
            Type = string.Empty;
            HeadingLevel = 3u;
            IsMandatory = false;
            IsAutoFill = false;
            IsEditable = true;
            OmitPrintEmpty = false;
            DataSource = string.Empty;
        }

        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                caption = value;
            }
        }

        public string DataSource
        {
            get
            {
                return dataSource;
            }
            set
            {
                dataSource = value;
            }
        }

        public uint HeadingLevel
        {
            get
            {
                return headingLevel;
            }
            set
            {
                headingLevel = value;
            }
        }

        public bool IsAutoFill
        {
            get
            {
                return isAutoFill;
            }
            set
            {
                isAutoFill = value;
            }
        }

        public bool IsEditable
        {
            get
            {
                return isEditable;
            }
            set
            {
                isEditable = value;
            }
        }

        public bool IsMandatory
        {
            get
            {
                return isMandatory;
            }
            set
            {
                isMandatory = value;
            }
        }

        [XmlIgnore]
        public bool IsModified
        {
            get
            {
                return isModified;
            }
            // The setter is private, so only the Value setter can raise the flag, and nothing in
            // this class sets it back to false after construction.
            private set
            {
                isModified = value;
            }
        }

        public string ItemID
        {
            get
            {
                return itemID;
            }
            set
            {
                itemID = value;
            }
        }

        public bool OmitPrintEmpty
        {
            get
            {
                return omitPrintEmpty;
            }
            set
            {
                omitPrintEmpty = value;
            }
        }

        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        [XmlIgnore]
        public object Value
        {
            get
            {
                return value;
            }
            // Null is ignored: the stored value and IsModified both stay as they were, so Value
            // cannot be cleared through this setter.
            set
            {
                if (value == null)
                {
                    return;
                }
                this.value = value;
                // Any non-string value marks the item modified, but a string does so only if it
                // has a non-whitespace character. For example, "  " is stored but leaves
                // IsModified false, while 0 or false sets it true.
                if (value.GetType() != typeof(string) || !string.IsNullOrWhiteSpace((string)value))
                {
                    IsModified = true;
                }
            }
        }
    }
}
