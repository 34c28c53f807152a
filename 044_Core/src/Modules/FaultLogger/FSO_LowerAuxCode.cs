/*
 * Record for one lower aux code. Only EndUserInstructions starts empty rather than null.
 */
namespace Core.Modules.FaultLogger
{
    public class FSO_LowerAuxCode
    {
        public int Code;
        public string EndUserInstructions;
        public int EventClass;
        public string FSOModule;

        public FSO_LowerAuxCode()
        {
            this.EndUserInstructions = string.Empty;
        }
    }
}
