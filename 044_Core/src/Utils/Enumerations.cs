/*
 * A parameterless void callback delegate, named for signalling that work should stop.
 */
namespace Core.Utils
{
    public delegate void StopWorkCallBack();
}
