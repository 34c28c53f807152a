namespace Core.Lib.BaseClass
{
    /// <summary>
    /// Display format chosen by the user; Default keeps the parameter's own format.
    /// </summary>
    public enum CustomDisplayFormatType
    {
        Default,
        Hexadecimal,
        Binary,
        Integer,
        Float,
        // Formats Core shows parameter values in (ParameterValueDisplayConverter).
        Version,
        DecimalAsString,
        StringAsDecimal,
        None
    }
}
