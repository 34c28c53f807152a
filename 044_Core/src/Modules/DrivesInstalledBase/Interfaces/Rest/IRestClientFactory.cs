/*
 * A single-method factory that supplies RestSharp IRestClient instances.
 */
using RestSharp;
using Core.Modules.DrivesInstalledBase.Providers.Rest;

namespace Core.Modules.DrivesInstalledBase.Interfaces.Rest
{
    public interface IRestClientFactory
    {
        IRestClient Create();
    }
}
