/*
 * The five outcome categories that a DIB REST response is sorted into.
 */
using RestSharp;

namespace Core.Modules.DrivesInstalledBase.Providers.Rest
{
    public enum RestResponseCode
    {
        Ok,
        Error,
        Unauthorized,
        Unknown,
        ServiceUnavailable
    }
}
