/*
 * Names the three expansion states a tree grid node can take.
 */
namespace DRAVEVIO.DriveStartup.Controls.Common
{
    public enum ExpandedState
    {
        Collapsed,
        Expanded,
        Partial
    }
}
