/*
 * Chooses which mouse gesture expands or collapses tree grid nodes.
 */
namespace DRAVEVIO.DriveStartup.Controls.Common
{
    public enum TreeGridViewExpandOn
    {
        SingleClick,
        DoubleClick,
        PlusMinusClick
    }
}
