/*
 * Places a plot legend either to the left or below.
 */
namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public enum LegendPosition
    {
        Left,
        Down
    }
}
