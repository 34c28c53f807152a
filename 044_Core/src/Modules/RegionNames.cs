namespace Core.Modules
{
    /// <summary>
    /// Names of the shell regions the modules place their views in.
    /// </summary>
    public static class RegionNames
    {
        public const string GlobalMenuRegion = "GlobalMenuRegion";
    }
}
