/*
 * Record for one upper aux code. Its private constructor blocks new from other classes and starts
 * both strings empty.
 */
namespace Core.Modules.FaultLogger
{
    public class FSO_UpperAuxCode
    {
        public int classType;

        public string Code;
        public string EndUserInstructions;

        public int EventClass;
        public int FaultCodeHex;

        private FSO_UpperAuxCode()
        {
            this.Code = string.Empty;
            this.EndUserInstructions = string.Empty;

        }
    }
}
