/*
 * WCF client endpoint behavior that registers a MorUserEmailMessageInspector built from the stored
 * email, so each outgoing request carries the X-UserEmail header. Only the client-side hook does
 * anything; the binding, dispatch and validation hooks are empty.
 */
using DRAVEVIO.DS.MoR.Client.MessageInspectors;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace DRAVEVIO.DS.MoR.Client.EndpointBehaviors
{
  /// <summary>
  /// Allows to set X-UserEmail header to each method call in endpoint.
  /// </summary>
  public class InjectEmailEndpointBehavior : IEndpointBehavior
  {
    private readonly string email;

    public InjectEmailEndpointBehavior(string email)
    {
      this.email = email;
    }

    public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
    {
    }

    public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
    {
      // WCF calls this when it builds the client runtime, before any request is sent. The email
      // given at construction cannot change afterwards.
      clientRuntime.MessageInspectors.Add(new MorUserEmailMessageInspector(this.email));
    }

    public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
    {
    }

    public void Validate(ServiceEndpoint endpoint)
    {
    }
  }
}
