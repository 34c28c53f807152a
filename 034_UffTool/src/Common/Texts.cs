namespace UffTool.Common
{
    /// <summary>
    /// Display names of the elements.
    /// </summary>
    internal static class Texts
    {
        internal static string GenIntTxt => "GenInt";
    }
}
