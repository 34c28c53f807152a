/*
 * Parameter store section built by the base constructor from a base address and length, tagged
 * PARAMETER_REMOVE_SEL.
 */
namespace UffTool.UffSections
{
    public class UffParameterRemoveSel : UffParameterStoreSection
    {
        public UffParameterRemoveSel(uint baseAddress, uint length)
            : base(baseAddress, length)
        {
            sectionType = eUFFSectionType.UFFSEC_PARAMETER_REMOVE_SEL;
        }

    }
}
