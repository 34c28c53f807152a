/*
 * Names the icons the UI can show. The values run from 0 to 11 in declaration order.
 */
namespace Core.Lib.Interface
{
    public enum IconType
    {
        Application,
        DataLogger,
        Info,
        LocicalParameter,
        MotorGreen,
        Yellow,
        MotorGray,
        Overview,
        ParameterBrowser,
        Wizards,
        MotorRed,
        DriveAssistant
    }
}
