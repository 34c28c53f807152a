/*
 * Result codes where Exception is 0, so an unset ReturnCode reads as Exception.
 */
namespace Core.Lib.Interface
{
    public enum ReturnCode
    {
        Exception    = 0,
        NoErrors     = 1,
        RunMacro     = 2
    }
}
