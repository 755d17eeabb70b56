/*
 * Adds the supplied client message inspector to every client runtime this behavior is applied to,
 * so the inspector sees each outgoing request and incoming reply; the binding, dispatch and
 * validation hooks do nothing.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Pelneto.Log;

namespace Pelneto.Cezdlih;

public class LogEndpointBehavior(IClientMessageInspector logMessageInspector)
    : IEndpointBehavior
{
    public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
    {
    }

    public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
    {
        clientRuntime.MessageInspectors.Add(logMessageInspector);
    }

    public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
    {
    }

    public void Validate(ServiceEndpoint endpoint)
    {
    }
}
