/*
 * Carries a macro creation parameter together with an error flag. A new instance starts with a
 * fresh parameter object and no error set.
 */
using Core.Lib.Interface;

namespace Core.UserControls.Dialogs
{
    public class MacroCreateEventParams
    {
        private MacroCreationParameter creationParameter;

        private bool isError;

        public MacroCreateEventParams()
        {
            this.config = new MacroCreationParameter();
            this.IsError = false;
        }

        public MacroCreationParameter config { get => this.creationParameter; set => this.creationParameter = value; }

        public bool IsError { get => this.isError; set => this.isError = value; }
    }
}
