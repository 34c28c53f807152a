namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// What DeleteMacroDialog hands on: the name of the macro to delete.
    /// </summary>
    public class MacroDeletionParameter
    {
        public string MacroName { get; set; }
    }
}
