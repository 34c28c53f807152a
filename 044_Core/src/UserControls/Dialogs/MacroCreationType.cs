namespace Core.UserControls.Dialogs
{
    /// <summary>
    ///     Values identifying how macro is created by <see cref="NewMacroDialog"/> dialog.
    /// </summary>
    public enum MacroCreationType
    {
        /// <summary>
        ///     Macro is initially empty.
        /// </summary>
        Empty = 0,
        /// <summary>
        ///     Macro is initialized by copying parameters from the existing macro.
        /// </summary>
        CopyFromParameterValues = 1,
        /// <summary>
        ///     Macro is initialized using the functionality of an existing macro.
        /// </summary>
        CopyFromMacro = 2,
    }
}
