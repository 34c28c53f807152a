using System;
using System.Runtime.CompilerServices;

namespace UffTool.UffSections
{
    /// <summary>
    /// 32-bit amount of data held together in one place.  The class defines functionality for the 
    /// header and numberOfParams properties; there are two for number of params, one to be
    /// used when the data is to be serialized and the other when the data is deserialized and
    /// the value derived from the header.
    /// </summary>
    public class ParameterStoreHeader
    {
        /// <summary>
        /// These flags go into the function byte, bits 16 to 23 of the packed header, and they can
        /// be ORed together.
        /// </summary>
        public const byte FUNC_NOFLASH = 0x01;           // Don't save value to flash.
        public const byte FUNC_INTERNAL_VALUE = 0x02;           // Use internal value. ( dispatcher)
        public const byte FUNC_SKIP_PROTECTS = 0x04;           // Overcast protection etc.
        public const byte FUNC_DEFAULT_VALUE = 0x08;           // Set default values.
        public const byte FUNC_NO_STOP_IF_ERROR = 0x10;           // Continue upon error. 
        // remember possible combinations IEC recommendations:
        // 1101 set default, skip any tests of invalid output (flash memory etc.) (in e.g. dispatcher test)
        // 0111 as for normal parameter settings from dispatcher.
        public const byte FUNC_DEFVAL_NOFLASH = 0x0D;
        /// <summary>
        /// 0x07 combines NOFLASH, INTERNAL_VALUE and SKIP_PROTECTS. The parameterless constructor
        /// uses this value.
        /// </summary>
        public const byte FUNC_INTVAL_NOFLASH = 0x07;
        /// <summary>
        /// 0x06 is the same as INTVAL_NOFLASH but without NOFLASH (0x01), so the values may be
        /// saved to flash.
        /// </summary>
        public const byte FUNC_INTVAL_FLASH = 0x06;




        /// <summary>
        /// This field can omly be set by calling the NumberOfParameters property
        /// with no arguemnts; normally this function will only use the data in 
        /// this class and capsule the rext in its construction.
        /// </summary>
        private ushort numberOfParameters;
        /// <summary>
        /// The setter is internal, so code outside this assembly can only read the count. Only the
        /// constructor that takes a uint sets it to anything other than zero.
        /// </summary>
        public ushort NumberOfParameters { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.numberOfParameters; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.numberOfParameters = value; } }


        /// <summary>
        /// [Bits 23 down to 16]  If the value found is other than 0, it indicates,as described
        /// in Common Definitions of UFF, that functions must be considered or altered in some 
        /// way.
        /// </summary>
        /// <remarks>
        /// <para>
        /// By writing value 0 the parameter values are loaded into the application 
        /// (defaults, flash, internal values)
        /// </para>
        /// 
        /// <para>
        /// By writing <see cref="UffTool.UffSections.ParameterStoreHeader.FUNC_DEFAULT_VALUE"/>= 0x08 
        ///             all parameters that are marked as such will be loaded with the default value 
        ///             specified by the parameter. 
        /// </para>
        /// 
        /// <para>
        /// By writing <see cref="UffTool.UffSections.ParameterStoreHeader.FUNC_INTERNAL_VALUE"/>   = 0x02
        ///             all parameters marked with this value will use the internal value of the 
        ///             parameter. The value need not be written in each parameter.  
        /// </para>
        /// 
        /// <para>
        /// By writing <see cref="UffTool.UffSections.ParameterStoreHeader.FUNC_NOFLASH"/>          = 0x01
        ///            all values written will not be stored in flash. 
        /// </para>
        /// 
        /// <para>
        /// By writing <see cref="UffTool.UffSections.ParameterStoreHeader.FUNC_SKIP_PROTECTS"/>    = 0x04  
        ///             all protections are ignored. . 
        /// </para>
        /// 
        /// <para>
        /// By writing <see cref="UffTool.UffSections.ParameterStoreHeader.FUNC_NO_STOP_IF_ERROR"/> = 0x10       
        ///            The loop will not contionue if there is an error during loading the values. 
        /// </para>
        /// 
        /// <para>
        /// Combinations may exist and the possible combinations are (For more defcription see Common Definitions in UFF):
        /// </para>
        /// 
        /// <para>
        /// 1101 set default, skip any tests of invalid output (flash memory etc.) (in e.g. dispatcher test)
        /// 0111 as for normal parameter settings from dispatcher.
        /// </para>
        /// </remarks>
        public byte Function { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.function; } [MethodImpl(MethodImplOptions.NoInlining)] set { this.function = value; } }
        /// <summary>
        /// The packed header keeps this byte in bits 16 to 23.
        /// </summary>
        byte function;




        /// <summary>
        /// A 1-byte code indicating what the data represents in terms of the 
        /// source of update; for a list of legal values refer to section 5.11 in 
        /// the reference document:
        /// <para>UFFStandard_ACS_2.0.8.0_Ext_PARAMS_VARS_10.10.06.doc</para>
        /// </summary>
        public byte UffSource { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.uffSource; } [MethodImpl(MethodImplOptions.NoInlining)] set { this.uffSource = value; } }
        /// <summary>
        /// The packed header keeps this byte in bits 24 to 31.
        /// </summary>
        byte uffSource;




        /// <summary>
        /// Create a parameter or variable store header with no parameters,
        /// function 0x07 and UFF source 0x01.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterStoreHeader()
        {
            // The count starts at zero, so this header has no parameters until code in this
            // assembly sets NumberOfParameters.
            NumberOfParameters = 0;
            Function = 0x07;
            UffSource = 0x01;
        }




        /// <summary>
        /// Create a 32-bit header where the lower 16 bits contains the 16 bit number
        /// of parameters, and the upper contains function and UFF src.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterStoreHeader(byte function, byte uffSource)
        {
            // Only the function and source come from the caller here. The count still starts at
            // zero.
            NumberOfParameters = 0;
            Function = function;
            UffSource = uffSource;
        }




        /// <summary>
        /// Create a 32-bit header where the lower 16 bits contains the 16 bit number
        /// of parameters, and the upper contains function and UFF src.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterStoreHeader(uint header)
        {
            // The byte casts keep only the low eight bits of each shifted value. For example,
            // 0x01070003 gives source 0x01, function 0x07 and three parameters.
            UffSource = (byte)(header >> 24);
            Function  = (byte)(header >> 16);
            NumberOfParameters = (ushort)header;
        }
        // Methods .................................................................


        /// <summary>
        /// Convert the header into a 32 bit integer
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint ToUInt32()
        {
            // This is the reverse of the uint constructor, so a header read in and then written
            // out again comes back unchanged. The greater-than-zero tests only skip a shift of
            // zero, so they never change the result.
            uint res = 0;

            if ((int)UffSource > 0)
            {
                // The source uses the plain assignment because it is the first field written into
                // res. Any later field has to be ORed in so it does not overwrite this one.
                res = (uint)UffSource << 24;
            }

            if ((int)Function > 0)
            {
                res |= (uint)Function << 16;
            }

            // The count fills bits 0 to 15 and the range of ushort keeps it from reaching the
            // function byte. For example, source 0x01, function 0x07 and five parameters give
            // 0x01070005.
            res |= (uint)NumberOfParameters;

            return res;
        }
    }
}
