namespace Dravevio.NextGenAP.Resources.Io
{
    /// <summary>
    /// Texts written into a program file.
    /// </summary>
    public static class StringResources
    {
        /// <summary>
        /// A pin's comment: label header and label content, split again at the '|' when the
        /// program is read back (ProgramCommentApplier).
        /// </summary>
        public const string ProgramTransferInformation_TooltipText = "{0}|{1}";
    }
}
