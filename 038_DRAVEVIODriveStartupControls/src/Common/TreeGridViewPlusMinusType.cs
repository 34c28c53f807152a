/*
 * Selects how plus/minus glyphs are drawn: system style or icon.
 */
namespace DRAVEVIO.DriveStartup.Controls.Common
{
    public enum TreeGridViewPlusMinusType
    {
        System,
        Icon
    }
}
