/*
 * Lists the data types a safety parameter value can have, including None.
 */
namespace SafetySetting2.Models
{
    public enum SafetyParameterType
    {
        Enumerated,
        Int16,
        Int32,
        UInt16,
        UInt32,
        Real32,
        PackedBoolean,
        None,
        String,
    }
}
