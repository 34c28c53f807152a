namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// What NewMacroDialog hands on: how the macro is made, its name and, for a copy, the macro
    /// copied from.
    /// </summary>
    public class MacroCreationParameter
    {
        public MacroCreationParameter()
        {
        }

        public MacroCreationParameter(MacroCreationType creationType)
        {
            CreationType = creationType;
        }

        public MacroCreationType CreationType { get; }

        public string MacroName { get; set; }

        public string SourceMacroName { get; set; }
    }
}
