namespace MonCtrlLib
{
    /// <summary>
    /// Data types known by all drives, see definition 'PAR_DATA_TYPE'.
    /// </summary>
    public enum ParDataType
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// I16
        /// </summary>
        I16 = 1,

        /// <summary>
        /// U16
        /// </summary>
        U16 = 2,

        /// <summary>
        /// I32
        /// </summary>
        I32 = 4,

        /// <summary>
        /// U32
        /// </summary>
        U32 = 8,

        /// <summary>
        /// Float
        /// </summary>
        Float = 16,

        /// <summary>
        /// UTF8
        /// </summary>
        UTF8 = 32,

        // The type IQ values are coded with their fraction size,
        // The IQ types are coded with range 101...131.

        /// <summary>
        /// IQ1
        /// </summary>
        IQ1 = 101,

        /// <summary>
        /// IQ2
        /// </summary>
        IQ2 = 102,

        /// <summary>
        /// IQ3
        /// </summary>
        IQ3 = 103,

        /// <summary>
        /// IQ4
        /// </summary>
        IQ4 = 104,

        /// <summary>
        /// IQ5
        /// </summary>
        IQ5 = 105,

        /// <summary>
        /// IQ6
        /// </summary>
        IQ6 = 106,

        /// <summary>
        /// IQ7
        /// </summary>
        IQ7 = 107,

        /// <summary>
        /// IQ8
        /// </summary>
        IQ8 = 108,

        /// <summary>
        /// IQ9
        /// </summary>
        IQ9 = 109,

        /// <summary>
        /// IQ10
        /// </summary>
        IQ10 = 110,

        /// <summary>
        /// IQ11
        /// </summary>
        IQ11 = 111,

        /// <summary>
        /// IQ12
        /// </summary>
        IQ12 = 112,

        /// <summary>
        /// IQ13
        /// </summary>
        IQ13 = 113,

        /// <summary>
        /// IQ14
        /// </summary>
        IQ14 = 114,

        /// <summary>
        /// IQ15
        /// </summary>
        IQ15 = 115,

        /// <summary>
        /// IQ16
        /// </summary>
        IQ16 = 116,

        /// <summary>
        /// IQ17
        /// </summary>
        IQ17 = 117,

        /// <summary>
        /// IQ18
        /// </summary>
        IQ18 = 118,

        /// <summary>
        /// IQ19
        /// </summary>
        IQ19 = 119,

        /// <summary>
        /// IQ20
        /// </summary>
        IQ20 = 120,

        /// <summary>
        /// IQ21
        /// </summary>
        IQ21 = 121,

        /// <summary>
        /// IQ22
        /// </summary>
        IQ22 = 122,

        /// <summary>
        /// IQ23
        /// </summary>
        IQ23 = 123,

        /// <summary>
        /// IQ24
        /// </summary>
        IQ24 = 124,

        /// <summary>
        /// IQ25
        /// </summary>
        IQ25 = 125,

        /// <summary>
        /// IQ26
        /// </summary>
        IQ26 = 126,

        /// <summary>
        /// IQ27
        /// </summary>
        IQ27 = 127,

        /// <summary>
        /// IQ28
        /// </summary>
        IQ28 = 128,

        /// <summary>
        /// IQ29
        /// </summary>
        IQ29 = 129,

        /// <summary>
        /// IQ30
        /// </summary>
        IQ30 = 130,

        /// <summary>
        /// IQ31
        /// </summary>
        IQ31 = 131
    }
}
