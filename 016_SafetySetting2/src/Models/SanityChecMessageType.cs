/*
 * Classifies sanity check messages as Error, Value, Generic or None.
 */
namespace SafetySetting2.Models
{
    public enum SanityChecMessageType
    {
        Error,
        Value,
        Generic,
        None
    }
}
