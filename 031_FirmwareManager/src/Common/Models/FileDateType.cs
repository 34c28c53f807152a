/*
 * Selects which of a file's three timestamps is meant.
 */
namespace FirmwareManager.Common.Models
{
    public enum FileDateType
    {
        Created,

        Modified,

        Accessed
    }
}
