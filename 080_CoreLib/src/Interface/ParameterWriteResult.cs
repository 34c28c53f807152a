/*
 * Outcome of a parameter write. Success is 0, so it is also the enum default.
 */
namespace Core.Lib.Interface
{
    public enum ParameterWriteResult
    {
        Success,
        Failed
    }
}
