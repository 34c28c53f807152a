/*
 * Callback that receives one piece of log text to append.
 */
namespace DRAVEVIO.Configuration.Logging
{
    public delegate void LogTextAppend(string text);
}
