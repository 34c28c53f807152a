using System.Runtime.CompilerServices;

namespace UffTool.UffSections
{
    // in FEMAP, the Fatigue section and the Application Factor sections
    // have the same syntax so let's inherit from Fatigue
    public class UffApplTimeLevels : UffFATimeLevels
    {
        public UffApplTimeLevels(uint id, uint interval, uint opening_id)
            : base(id, interval, opening_id)
        {
            sectionType = eUFFSectionType.UFFSEC_APPL_TIMELEVELS;
        }

        public UffApplTimeLevels()
        {
            sectionType = eUFFSectionType.UFFSEC_APPL_TIMELEVELS;
        }

    }
}
