/*
 * Kinds of raised drive item, with Undefined as zero.
 */
namespace ExternalApi.Enums
{
    public enum RaisedItem
    {
        Undefined = 0,
        Fault = 1,
        Warning = 2,
        Local = 3,
        Running = 4,
        Reference = 5,
        ActiveReference = 6
    }
}
