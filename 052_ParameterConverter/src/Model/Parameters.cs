using System.Collections.Generic;
using Core.Lib.BaseClass;

namespace ParameterConverter.Model
{
    /// <summary>
    /// One drive parameter with its group/index address, limits and selectable values. MinValue and
    /// MaxValue are strings, so they must be parsed before any numeric comparison. Value is untyped
    /// object.
    /// </summary>
    public class Parameters
    {
        /// <summary>
        /// GroupNo of the parameter
        /// </summary>
        public string GroupNo { get; set; }

        /// <summary>
        /// IndexNo of the parameter
        /// </summary>
        public string IndexNo { get; set; }

        /// <summary>
        /// Groupname of the parameter
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Name of the parameter
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Unit of the parameter
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// Value type of the parameter
        /// </summary>
        public DriveParameterType ValueType { get; set; }

        /// <summary>
        /// Parameter value 
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Min value of the parameter
        /// </summary>
        public string MinValue { get; set; }

        /// <summary>
        /// Max value of the parameter
        /// </summary>
        public string MaxValue { get; set; }

        /// <summary>
        /// ValueList
        /// </summary>
        public string ValueListString { get; set; }

        /// <summary>
        /// ValueTypeList
        /// </summary>
        public List<ValueListItem> ValueList { get; set; }

        /// <summary>
        /// Used during Logging in to file to match the output file format.
        /// </summary>
        public string LastField { get; set; }

    }
}
