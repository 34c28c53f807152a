/*
 * Plain record that pairs FWName and FWVersionNum with a numeric ComparisonRule.
 */
namespace Core.Modules.FaultLogger
{
    public class FSO_AuxCopatibility
    {
        public uint ComparisonRule;
        public string FWName;
        public string FWVersionNum;
    }
}
