using UffTool.UffSections;

namespace UffTool.Sections
{
    /// <summary>
    /// Parameter creation section of the safety parameters; laid out as UffParCreate.
    /// </summary>
    public class UffSafetyParCreate : UffParCreate
    {
        public UffSafetyParCreate(ushort clientId)
            : base(clientId)
        {
            sectionType = eUFFSectionType.UFFSEC_SAFETY_PARAM_CREATE;
        }
    }
}
