/*
 * Lists two regions, Europe and China, with default values starting at zero.
 */
namespace Core.Utils
{
    public enum RegionDib
    {
        Europe,
        China,
    }
}
