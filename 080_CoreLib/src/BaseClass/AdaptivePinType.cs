/*
 * Marks an adaptive pin as Input, which is 0, or Output, which is 1.
 */
namespace Core.Lib.BaseClass
{
    public enum AdaptivePinType
    {
        Input = 0,
        Output = 1
    }
}
