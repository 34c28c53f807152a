/*
 * Holds the settings of one data item (a binding string, display name, bit index, offset, scale
 * and comment) for editing in a property grid and for XML serialization. Each setter compares the
 * new value with the stored one. Only on a real change does it store the value and call
 * OnPropertyChanged, which raises PropertyChanged. The constructor assigns the DataItemDefaults
 * values through those setters, and the DefaultValue attributes use the same constants. As a
 * result, XmlSerializer and the property grid treat a freshly built item as holding all defaults.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.Model;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    [Serializable()]
    public class DataItemConfig : INotifyPropertyChanged, ICloneable, IDataBindingConfig
    {
        /// <summary>
        /// Sort keys given to the PropertyOrder attributes: they run from 0 to 10 in steps of two,
        /// and the number in each name repeats its value.
        /// </summary>
        protected static class DataItemOrdering
        {
            public const int _0_DataBinding = 0;
            public const int _2_DisplayName = 2;
            public const int _4_Bit = 4;
            public const int _6_Offset = 6;
            public const int _8_Scale = 8;
            public const int _10_Comment = 10;
        }

        /// <summary>
        /// These must be constants because attribute arguments such as DefaultValue only accept
        /// constant expressions.
        /// </summary>
        protected static class DataItemDefaults
        {
            public const double Scale = 1d;
            public const int Bit = -1;
            public const string Comment = "";
            public const string DataBinding = "";
            public const string DisplayName = "";
            public const double Offset = 0d;
        }

        // Events
        public virtual event PropertyChangedEventHandler PropertyChanged;

        private int bitValue;

        private string comment;
        private string dataBinding;
        private string displayName;
        private double offsetValue;
        private double scaleValue;

        // Methods
        public DataItemConfig()
        {
            // Fields start at 0 or null, so Scale, Bit and the three strings differ and get
            // assigned, and the strings end as "" rather than null. Offset already equals 0d, so
            // its setter returns early.
            Scale = DataItemDefaults.Scale;
            Bit = DataItemDefaults.Bit;
            Comment = DataItemDefaults.Comment;
            DataBinding = DataItemDefaults.DataBinding;
            Offset = DataItemDefaults.Offset;
            DisplayName = DataItemDefaults.DisplayName;
        }

        // Properties
        [DRAVEVIO.DriveStartup.Utils.PropertyOrder(DataItemOrdering._4_Bit)]
        [DefaultValue(DataItemDefaults.Bit)]
        public virtual int Bit
        {
            get
            {
                return this.bitValue;
            }
            set
            {
                // A Bit of -1 is the default; assigning the current value raises no notification.
                if (this.bitValue == value)
                {
                    return;
                }
                this.bitValue = value;
                OnPropertyChanged("Bit");
            }
        }
        /// <summary>
        /// XmlIgnore keeps the comment out of XML output, so after deserialization it holds the
        /// constructor's "".
        /// </summary>
        [DefaultValue(DataItemDefaults.Comment)]
        [DRAVEVIO.DriveStartup.Utils.PropertyOrder(DataItemOrdering._10_Comment)]
        [XmlIgnore]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        public virtual string Comment
        {
            get
            {
                return this.comment;
            }
            set
            {
                // Ordinal comparison treats null and "" as different, so switching between them
                // still raises PropertyChanged.
                if (!string.Equals(this.comment, value, StringComparison.Ordinal))
                {
                    this.comment = value;
                    OnPropertyChanged("Comment");
                }
            }
        }
        [DefaultValue(DataItemDefaults.DataBinding)]
        [Editor("DRAVEVIO.DriveStartup.Controls.Parameters.DataBindingEditor, DRAVEVIO.DriveStartup.Controls", typeof(UITypeEditor))]
        [DRAVEVIO.DriveStartup.Utils.PropertyOrder(DataItemOrdering._0_DataBinding)]
        [TypeConverter(typeof(DataBindingConverter))]
        public virtual string DataBinding
        {
            get
            {
                return this.dataBinding;
            }
            set
            {
                if (string.Equals(this.dataBinding, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.dataBinding = value;
                OnPropertyChanged("DataBinding");
            }
        }
        [DRAVEVIO.DriveStartup.Utils.PropertyOrder(DataItemOrdering._2_DisplayName)]
        [DefaultValue(DataItemDefaults.DisplayName)]
        public virtual string DisplayName
        {
            get
            {
                return this.displayName;
            }
            set
            {
                if (string.Equals(this.displayName, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }
        [DRAVEVIO.DriveStartup.Utils.PropertyOrder(DataItemOrdering._6_Offset)]
        [DefaultValue(DataItemDefaults.Offset)]
        public virtual double Offset
        {
            get
            {
                return this.offsetValue;
            }
            set
            {
                // With ==, NaN never equals itself, so assigning NaN over NaN stores it and raises
                // PropertyChanged every time; Scale behaves the same.
                if (this.offsetValue == value)
                {
                    return;
                }
                this.offsetValue = value;
                OnPropertyChanged("Offset");
            }
        }
        [DRAVEVIO.DriveStartup.Utils.PropertyOrder(DataItemOrdering._8_Scale)]
        [DefaultValue(DataItemDefaults.Scale)]
        public virtual double Scale
        {
            get
            {
                return this.scaleValue;
            }
            set
            {
                if (this.scaleValue == value)
                {
                    return;
                }
                this.scaleValue = value;
                OnPropertyChanged("Scale");
            }
        }

        public virtual object Clone()
        {
            // A shallow copy is enough for these immutable strings and value fields, but the
            // PropertyChanged subscribers are copied too. Handlers attached to the original
            // therefore also hear changes made on the clone.
            return MemberwiseClone();
        }

        public override string ToString()
        {
            // Lists and grids show the item by its display name, which is "" until one is set.
            return DisplayName;
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler pch = this.PropertyChanged;

            if (pch != null)
            {
                pch(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
