/*
 * Declares a factory that hands out System.Net.Http.HttpClient instances, so callers do not
 * construct them directly.
 */
namespace Core.Modules.UpdateCheck
{
    public interface IHttpClientFactory
    {
        System.Net.Http.HttpClient Create();
    }
}
