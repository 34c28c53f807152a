/*
 * Arrow icons for starting an upload: right, down or invalid right.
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
