using System.Xml;

namespace Core.Modules.ParameterBrowser.Import
{
    /// <summary>
    /// This class contains all the necessary information to parse a data type and its index. The XmlNode Name references which
    /// type of Datatype it is in <c>ParameterConstant.DataTypes</c> or an absolute value.
    /// </summary>
    internal class ResolveItem
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ResolveItem()
        {
            // Empty strings rather than null, so callers can test pointers without a null check.
            DataTypePointer = string.Empty;
            DisplayTypePointer = string.Empty;
            // -1 marks group and index as not yet resolved.
            Group = -1;
            Index = -1;
            MaxPointer = string.Empty;
            MinPointer = string.Empty;
            UnitPointer = string.Empty;
            ValueListPointer = string.Empty;
            ValuePointer = string.Empty;
        }

        /// <summary>
        /// Name of data type.
        /// </summary>
        public string DataTypePointer { get; set; }

        /// <summary>
        /// Display type pointer, empty until set.
        /// </summary>
        public string DisplayTypePointer { get; set; }

        /// <summary>
        /// Group.
        /// </summary>
        public int Group { get; set; }

        /// <summary>
        /// Index
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Max pointer.
        /// </summary>
        public string MaxPointer { get; set; }

        /// <summary>
        /// Min pointer
        /// </summary>
        public string MinPointer { get; set; }

        /// <summary>
        /// Unit pointer.
        /// </summary>
        public string UnitPointer { get; set; }

        /// <summary>
        /// Value list pointer.
        /// </summary>
        public string ValueListPointer { get; set; }

        /// <summary>
        /// Value pointer.
        /// </summary>
        public string ValuePointer { get; set; }
    }
}
