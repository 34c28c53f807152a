/*
 * Wraps RestSharp responses into EncodedRestResponse<T> in three ways: from a typed response, from
 * an untyped response plus separate data, or empty.
 */
using Core.Modules.DrivesInstalledBase.Providers.Rest;

using RestSharp;


namespace Core.Modules.DrivesInstalledBase.Interfaces.Rest
{
    public interface IRestResponseFactory
    {
        EncodedRestResponse<T> Create<T>(RestResponse<T> response);
        EncodedRestResponse<T> Create<T>(RestResponse response, T data);
        EncodedRestResponse<T> CreateEmpty<T>();
    }
}
