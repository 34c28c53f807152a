/*
 * Base for REST clients. CreateBaseRequest builds a RestSharp request that carries the
 * X-UserEmail, X-SecurityToken and X-Client headers. Dispose has nothing to release.
 */
using RestSharp;
using System;

namespace DRAVEVIO.DS.MoR.Client
{
  public abstract class MorServiceRestClientBase : IDisposable
  {
    public void Dispose()
    {

    }

    protected RestRequest CreateBaseRequest(string email, string securityToken, string client)
    {
      var request = new RestRequest();
      request.AddHeader("X-UserEmail", email);
      request.AddHeader("X-SecurityToken", securityToken);
      request.AddHeader("X-Client", client);

      return request;
    }
  }
}
