/*
 * A parameter flag section that reuses UffParFlag's construction. Each of its two constructors
 * then overwrites sectionType with UFFSEC_SAFETY_PARAM_FLAG after the base constructor finishes.
 */
namespace UffTool.UffSections
{
    public class UffSafetyParFlag : UffParFlag
    {
        public UffSafetyParFlag(FlagAttribute attribute, byte group)
            : base(attribute, group)
        {
            sectionType = eUFFSectionType.UFFSEC_SAFETY_PARAM_FLAG;
        }

        public UffSafetyParFlag(FlagAttribute attribute)
            : base(attribute)
        {
            sectionType = eUFFSectionType.UFFSEC_SAFETY_PARAM_FLAG;
        }

    }
}
