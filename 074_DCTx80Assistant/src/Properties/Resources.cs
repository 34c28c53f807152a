namespace DCTx80_Assistant.Properties
{
    /// <summary>
    /// The module's texts: the group/index separator of a parameter address and the converter's error.
    /// </summary>
    internal static class Resources
    {
        internal const string is4dot2 = ".";
        internal const string is4dot5 = "Invalid parameter group or index";
    }
}
