/*
 * Parameter store section built by the base constructor from a base address and length, tagged
 * PARAMETER_MAX.
 */
namespace UffTool.UffSections
{
    public class UffParameterMaxSection : UffParameterStoreSection
    {
        public UffParameterMaxSection(uint baseAddress, uint length)
            : base(baseAddress, length)
        {
            sectionType = eUFFSectionType.UFFSEC_PARAMETER_MAX;
        }

    }
}
