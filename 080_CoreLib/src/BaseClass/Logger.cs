/*
 * Holds one shared custom logger, which is null until some code assigns Instance.
 */
using Core.Lib.Interface;

namespace Core.Lib.BaseClass
{
    public static class Logger
    {
        public static ICustomLogger Instance { get; set; }
    }
}
