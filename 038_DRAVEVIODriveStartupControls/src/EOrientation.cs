/*
 * Vertical or horizontal orientation, stored as explicit int values 0 and 1.
 */
namespace DRAVEVIO.DriveStartup.Controls
{
    public enum EOrientation:int
    {
        Vertical =0,
        Horizontal = 1
    }
}
