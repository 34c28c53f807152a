/*
 * Holds the text that describes one auxiliary code, and formats only its end-user instructions for
 * display.
 */
using System;

namespace Core.Modules.FaultLogger
{
    public class FSO_AuxCodeDescription
    {

        public string EventClassName;


        public string LowerEndUserInstr;
        public string ModuleDesc;
        public string UpperEndUserInstr;
        public override string ToString()
        {

            // Null or empty parts are skipped. If only LowerEndUserInstr is set, the result starts
            // with a newline, and if neither is set it is empty.
            string text = string.Empty;

            if (!string.IsNullOrEmpty(this.UpperEndUserInstr))
            {
                text = text + this.UpperEndUserInstr;
            }
            if (!string.IsNullOrEmpty(this.LowerEndUserInstr))
            {
                text += Environment.NewLine;
                text = text + this.LowerEndUserInstr;
            }

            return text;
        }
    }
}
