/*
 * Selects which parameter set a lookup targets: Common (0) or FSO (1).
 */
namespace SafetySetting2.Models
{
    public enum SafetyParameterTarget
    {
        Common,
        FSO
    }
}
