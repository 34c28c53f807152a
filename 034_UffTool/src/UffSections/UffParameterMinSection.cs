/*
 * Parameter store section built by the base constructor from a base address and length, tagged
 * PARAMETER_MIN.
 */
namespace UffTool.UffSections
{
    public class UffParameterMinSection : UffParameterStoreSection
    {
        public UffParameterMinSection(uint baseAddress, uint length)
            : base(baseAddress, length)
        {
            sectionType = eUFFSectionType.UFFSEC_PARAMETER_MIN;
        }

    }
}
