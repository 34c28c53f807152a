/*
 * WCF client message inspector that writes the email given at construction into the X-UserEmail
 * HTTP header of every outgoing request. Replies pass through unchanged.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace DRAVEVIO.DS.MoR.Client.MessageInspectors
{
  /// <summary>
  /// Allows to add user email to every service method call as HTTP header.
  /// </summary>
  public class MorUserEmailMessageInspector : IClientMessageInspector
  {
    private readonly string email;

    public MorUserEmailMessageInspector(string email)
    {
      this.email = email;
    }

    public void AfterReceiveReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
    {
    }

    public object BeforeSendRequest(ref System.ServiceModel.Channels.Message request, System.ServiceModel.IClientChannel channel)
    {
      // Creates the HTTP request property when the message lacks one, so the header below has an
      // object to be written to.
      if (!request.Properties.ContainsKey(HttpRequestMessageProperty.Name))
      {
        request.Properties.Add(HttpRequestMessageProperty.Name, new HttpRequestMessageProperty());
      }

      var httpRequestMessage = request.Properties[HttpRequestMessageProperty.Name] as HttpRequestMessageProperty;
      if (httpRequestMessage == null)
        throw new NullReferenceException("HttpRequestMessageProperty property cannot be null");

      // The indexer overwrites any earlier X-UserEmail value, so only one such header is sent.
      httpRequestMessage.Headers["X-UserEmail"] = email;

      return null;
    }
  }
}
