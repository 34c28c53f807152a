using System;

namespace DRAVEVIO.Model.Parameters
{
    /// <summary>
    /// The display format of the value of parameter or signal
    /// </summary>
    public enum ParameterDisplayFormat
    {
        /// <summary>
        /// Plain text
        /// </summary>
        String,

        /// <summary>
        /// Partially collapsable number. Used in select versions of drives - "2.10" is actually "02.10"
        /// </summary>
        Version,

        /// <summary>
        /// Numeric value
        /// </summary>
        Numeric,

        /// <summary>
        /// Hexadecimal value
        /// </summary>
        Hex,

        /// <summary>
        /// Binary value
        /// </summary>
        Binary,
        Integer,
        Text,
        Double,
        Boolean
    }
}
