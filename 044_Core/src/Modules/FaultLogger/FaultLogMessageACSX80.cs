/*
 * Fault message adding a bus code, an icon from its type, and Time joined directly to Fault as
 * identifier and text.
 */
using Core.Lib.BaseClass;


namespace Core.Modules.FaultLogger
{
    public class FaultLogMessageACSX80 : FaultLogMessage
    {
        private string fBusCode;

        public string AutomationId => Time + Fault;

        public string FBusCode { get => fBusCode; set => fBusCode = value; }
        public string Icon => Type;

        public override string ToString() => AutomationId;
    }
}
