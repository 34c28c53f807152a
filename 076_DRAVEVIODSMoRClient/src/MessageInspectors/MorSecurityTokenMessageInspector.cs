/*
 * WCF client message inspector that writes the token given at construction into the
 * X-SecurityToken HTTP header of every outgoing request. Replies pass through unchanged.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace DRAVEVIO.DS.MoR.Client.MessageInspectors
{
  /// <summary>
  /// Allows to add security token to every service method call as HTTP header.
  /// </summary>
  public class MorSecurityTokenMessageInspector : IClientMessageInspector
  {
    private readonly string securityToken;

    public MorSecurityTokenMessageInspector(string securityToken)
    {
      this.securityToken = securityToken;
    }

    public void AfterReceiveReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
    {
    }

    public object BeforeSendRequest(ref System.ServiceModel.Channels.Message request, System.ServiceModel.IClientChannel channel)
    {
      // A message may not have an HTTP request property yet. Adding an empty one first means the
      // lookup below always finds an object to put the header on.
      if (!request.Properties.ContainsKey(HttpRequestMessageProperty.Name))
      {
        request.Properties.Add(HttpRequestMessageProperty.Name, new HttpRequestMessageProperty());
      }

      // The as-cast gives null if another type is stored under that key, and that case is raised
      // as an exception.
      var httpRequestMessage = request.Properties[HttpRequestMessageProperty.Name] as HttpRequestMessageProperty;
      if (httpRequestMessage == null)
        throw new NullReferenceException("HttpRequestMessageProperty property cannot be null");

      // Assigning through the indexer replaces any existing X-SecurityToken value instead of
      // adding a second header.
      httpRequestMessage.Headers["X-SecurityToken"] = securityToken;

      return null;
    }
  }
}
