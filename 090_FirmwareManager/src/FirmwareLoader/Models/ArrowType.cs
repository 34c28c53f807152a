/*
 * Arrow icons for the compatibility panel, including an invalid right arrow.
 */
namespace FirmwareManager.FirmwareLoader.Models
{
    public enum ArrowType
    {
        RightArrow,
        DownArrow,
        RightInvalidArrow
    }
}
