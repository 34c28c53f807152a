/*
 * Builds a static lookup from each display-format enum member to a byte code, and exposes small
 * static helpers that build text_type values and read bytes, strings and section types from
 * untyped objects. The static constructor runs once, before the first use of Xml2UffTool, so the
 * table and the two static fields are ready before any helper runs. Each Convert*Text helper fills
 * a new text_type from two values read off the same source object.
 */
#region Using Directives
using System.Collections.Generic;
#endregion

namespace Xml2UffTool
{
public partial class Xml2UffTool
{
    #region Member Functions
    /// <summary>
    /// A duplicate key here would make Dictionary.Add throw, and the type would then fail to
    /// initialize on every use.
    /// </summary>
    static Xml2UffTool()
    {
        DisplayFormatValues = new Dictionary<modified_paramsParam_valueDisplay_format, byte>();
        // The int_Ndec members map to their own digit, so int_3dec gives 3, while the other
        // formats take codes between 20 and 43.
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.hex, 23);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.int_0dec, 0);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.int_1dec, 1);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.int_2dec, 2);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.int_3dec, 3);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.int_4dec, 4);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.int_5dec, 5);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.int_6dec, 6);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.int_7dec, 7);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.int_8dec, 8);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.int_9dec, 9);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.pbHex, 21);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.parameterIndexFB, 26);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.parameterIndex, 29);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.pbBinary, 20);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.stringASCII5, 39);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.dateShort, 40);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.dateLong, 41);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.time, 42);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.duration, 43);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.version, 37);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.maskHex8, 31);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.maskUint8, 30);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.maskPasscode, 32);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.bitPointer, 27);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.valuePointer, 28);
        DisplayFormatValues.Add(modified_paramsParam_valueDisplay_format.binary, 22);

        // PadLeft pads to a total width of 60, so this field holds a run of 60 '*' characters.
        N59bL6T8JK = "".PadLeft(60, '*');
        a7AJutSf88 = null;
    }

    #region Private Functions
    private static text_type ConvertText(object source)
    {
        text_type result = new text_type();
        // The same two-step fill is repeated in ConvertParamText and ConvertValueText: first the
        // OFrSMEN33EATF77SbIA value is stored via FMTpHrNNBWbUcyfaNvK, then the
        // a5STaYNsKABcnOVg4ST value via AFCyEoNBSb8M7E33XnN.
        FMTpHrNNBWbUcyfaNvK(result, OFrSMEN33EATF77SbIA(source));
        AFCyEoNBSb8M7E33XnN(result, a5STaYNsKABcnOVg4ST(source));
        return result;
    }

    private static text_type ConvertParamText(object source)
    {
        text_type result = new text_type();
        FMTpHrNNBWbUcyfaNvK(result, OFrSMEN33EATF77SbIA(source));
        AFCyEoNBSb8M7E33XnN(result, a5STaYNsKABcnOVg4ST(source));
        return result;
    }

    private static text_type ConvertValueText(object source)
    {
        text_type result = new text_type();
        FMTpHrNNBWbUcyfaNvK(result, OFrSMEN33EATF77SbIA(source));
        AFCyEoNBSb8M7E33XnN(result, a5STaYNsKABcnOVg4ST(source));
        return result;
    }

    private static bool IsSectionTypeMatch(object section)
    {
        // Returns true only when the section's type equals enum value 62; other values give false.
        return eKKCHj9k3I2xuF7NDQL(section) == (UffTool.UffSections.eUFFSectionType)62;
    }

    private static byte ReadByteValue(object source)
    {
        return AuqqMMNZJckg7UydOLR(source);
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    private static byte PassByte(byte value)
    {
        return value;
    }

    private static string GetString(object source)
    {
        // A null result passes through as null, but a non-string result makes the cast throw
        // InvalidCastException.
        return (string)kQAYerNlPTK5YQ940wU(source);
    }

    private static bool HasReference(object source)
    {
        // True whenever the lookup yields any non-null object.
        return efeKULNPn4sXoA41ywV(source) != null;
    }

    private static byte ReadOtherByteValue(object source)
    {
        // Reads through bZFDbpN1N79gMaCNl4j, unlike ReadByteValue, which uses AuqqMMNZJckg7UydOLR.
        return bZFDbpN1N79gMaCNl4j(source);
    }
    #endregion Private Functions
    #endregion Member Functions
}

}  // end namespace Xml2UffTool
