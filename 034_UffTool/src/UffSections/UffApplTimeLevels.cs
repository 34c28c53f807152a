using System.Runtime.CompilerServices;

namespace UffTool.UffSections
{
    // in FEMAP, the Fatigue section and the Application Factor sections
    // have the same syntax so let's inherit from Fatigue
    public class UffApplTimeLevels : UffFATimeLevels
    {
    }
}
