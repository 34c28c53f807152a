/*
 * Plain record describing one module by numeric Code, CodeHex text and two descriptions.
 */
namespace Core.Modules.FaultLogger
{
    public class FSO_Module
    {
        public string CategoryDesc;
        public int Code;
        public string CodeHex;
        public string ModuleDesc;
    }
}
