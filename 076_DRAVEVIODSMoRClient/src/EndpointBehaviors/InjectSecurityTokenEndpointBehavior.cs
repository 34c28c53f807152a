/*
 * WCF client endpoint behavior that registers a MorSecurityTokenMessageInspector built from the
 * stored token, so each outgoing request carries the X-SecurityToken header. Only the client-side
 * hook does anything; the binding, dispatch and validation hooks are empty.
 */
using DRAVEVIO.DS.MoR.Client.MessageInspectors;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace DRAVEVIO.DS.MoR.Client.EndpointBehaviors
{
  /// <summary>
  /// Allows to set X-SecurityToken header to each method call in endpoint.
  /// </summary>
  public class InjectSecurityTokenEndpointBehavior : IEndpointBehavior
  {
    private readonly string token;

    public InjectSecurityTokenEndpointBehavior(string token)
    {
      this.token = token;
    }

    public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
    {
    }

    public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
    {
      // WCF calls this once while it builds the client runtime. Every request on the endpoint then
      // passes through the inspector.
      clientRuntime.MessageInspectors.Add(new MorSecurityTokenMessageInspector(this.token));
    }

    public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
    {
    }

    public void Validate(ServiceEndpoint endpoint)
    {
    }
  }
}
