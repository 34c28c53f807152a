namespace DRAVEVIO.DS.DriveStartup.Python.Api.ExportedObjects.Resources
{
    /// <summary>
    /// The texts the exported objects log and the attachment binding names they build (the part's
    /// Strings resource, not in the tree).
    /// </summary>
    internal static class Strings
    {
        internal const string StepmIdValueWasNotFound_Fmt = "No scope is set: '{0}' was not found.";
        internal const string StepsNotFound = "No scope is set: no steps were found.";
        internal const string AddFileToFolder = "The file '{0}' does not exist.";
        // {0} step id, {1} the marker GetOrCreateAttachementDataBindingForFile looks for, {2} index.
        internal const string Attachment_Name_Format = "{0}_{1}_{2}";
    }
}
