/*
 * The same three names as ArrowType, taken by the FSO compatibility panel.
 */
namespace FirmwareManager.FirmwareLoader.Models
{
    public enum StartUploadingIcon
    {
        RightArrow,
        DownArrow,
        RightInvalidArrow
    }
}
