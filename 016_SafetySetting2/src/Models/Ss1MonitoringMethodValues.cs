/*
 * Enum form of the same choice, with Ramp as 0 and Time as 1.
 */
namespace SafetySetting2.Models
{
    public enum Ss1MonitoringMethodValues
    {
        Ramp,
        Time
    }
}
