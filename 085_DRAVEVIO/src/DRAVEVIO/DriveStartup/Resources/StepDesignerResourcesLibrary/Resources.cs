namespace DRAVEVIO.DriveStartup.Resources.StepDesignerResourcesLibrary
{
    /// <summary>
    /// Log texts of the design surface cache; {0} is the step's display name.
    /// </summary>
    internal static class Resources
    {
        internal const string CaheingDesignSurfaceRemover = "Removing the design surface of step '{0}'.";

        internal const string CaheingDesignSurfaceUnCacher = "Removing the cached design surface of step '{0}'.";
    }
}
