using System;
using System.Collections;

namespace UffTool.UffSections
{
    /// <summary>
    /// Holds one parameter description; only ParameterFlags is set at construction, and every other
    /// member keeps its default until assigned.
    /// </summary>
    public class UffParCreateBase
    {
        public UffParCreateBase(BitArray flags)
        {
            // The 32-bit limit keeps the flags within one 32-bit unsigned integer; a null flags
            // argument fails here with NullReferenceException, not ArgumentNullException.
            if (flags.Count > 32)
                throw new ArgumentOutOfRangeException("flags", "The parameter data flags must not exceed 32 bits.");

            // The flags are copied into a new BitArray, so later changes to the caller's array do
            // not reach this parameter.
            ParameterFlags = new BitArray(flags);
        }

        /// <summary>
        /// Contains the flags for the parameter.
        /// Either array of 4 bytes in size, no special type.
        /// </summary>
        public BitArray ParameterFlags;
        
        /// <summary>
        /// The flags converted into 32 bit unsigned integers.
        /// </summary>
        public uint[] ParameterData;

        /// <summary>
        /// Contains the CreateOrigins which represents the 'State'.
        /// </summary>
        /// <remarks>
        /// The Data Type of this is Unsigned Char (8,3).
        /// </remarks>
        public byte UffSource { get; set; }

        /// <summary>
        /// Contains the index of the group the parameter is within.
        /// </summary>
        /// <remarks>
        /// The Data Type of this is Unsigned Char (8,3).
        /// </remarks>
        public byte GroupIndex { get; set; }

        /// <summary>
        /// Contains the index of the parameter in the group.
        /// </summary>
        /// <remarks>
        /// The Data Type of this is Unsigned Char (8,3).
        /// </remarks>
        public byte ParamIndex { get; set; }

        /// <summary>
        /// Contains the type of variable this is.
        /// </summary>
        /// <remarks>
        /// The Data Type of this is Unsigned Char (8,3).
        /// </remarks>
        public byte ParamTypeId { get; set; }

        /// <summary>
        /// Contains number format.
        /// </summary>
        /// <remarks>
        /// The Data Type of this is Unsigned Char (8,3).
        /// </remarks>
        public byte NumberFormat { get; set; }

        /// <summary>
        /// Contains the size of the parameter in bits.
        /// </summary>
        public uint Size { get; set; }
    }
}
