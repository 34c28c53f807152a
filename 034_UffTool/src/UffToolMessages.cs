namespace UffTool
{
    /// <summary>
    /// Labels of the element texts in the tree view.
    /// </summary>
    internal static class UffToolMessages
    {
        internal static string Elem_Par16DBBool => "Packed bool";
        internal static string Elem_Par16Bit => "Par16Bit";
        internal static string Elem_DispTypeUnit => "Display type and unit: ";
        internal static string Elem_Default => "Default: ";
        internal static string Elem_Min => "Min: ";
        internal static string Elem_Max => "Max: ";
        internal static string Elem_ActiveBitMask => "Active bit mask: ";
    }
}
