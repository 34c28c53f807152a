/*
 * Three font sizes. Small is zero, so it is the default.
 */
namespace Core.Lib.Events
{
    public enum FontSizeEnum
    {
        Small,
        Normal,
        Large
    }
}
