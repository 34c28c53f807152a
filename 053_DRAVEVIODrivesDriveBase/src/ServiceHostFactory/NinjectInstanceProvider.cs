/*
 * Lets a WCF service obtain its instances from a Ninject kernel. As a contract behavior it
 * installs itself as the dispatch runtime's instance provider. WCF then calls GetInstance to
 * resolve the host's service type from the kernel and ReleaseInstance to hand each instance back.
 * The client, binding-parameter and validation hooks do nothing.
 */
using Ninject;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace DRAVEVIO.Drives.DriveBase.ServiceHostFactory
{
    public class NinjectInstanceProvider : IInstanceProvider, IContractBehavior
    {
        private readonly IKernel kernel;

        public NinjectInstanceProvider(IKernel kernel)
        {
            if (kernel == null)
            {
                throw new ArgumentNullException(nameof(kernel));
            }

            this.kernel = kernel;
        }

        /// <summary>
        /// The message is ignored, so both overloads resolve instances the same way.
        /// </summary>
        public object GetInstance(InstanceContext instanceContext, Message message)
        {
            return GetInstance(instanceContext);
        }

        public object GetInstance(InstanceContext instanceContext)
        {
            // Resolution uses the host's configured service type, so the kernel must be able to
            // build that type, or Ninject throws when WCF asks for an instance.
            return kernel.Get(instanceContext.Host.Description.ServiceType);
        }

        public void ReleaseInstance(InstanceContext instanceContext, object instance)
        {
            kernel.Release(instance);
        }

        public void AddBindingParameters(
            ContractDescription contractDescription,
            ServiceEndpoint endpoint,
            BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(
            ContractDescription contractDescription,
            ServiceEndpoint endpoint,
            ClientRuntime clientRuntime)
        {
        }

        public void ApplyDispatchBehavior(
            ContractDescription contractDescription,
            ServiceEndpoint endpoint,
            DispatchRuntime dispatchRuntime)
        {
            dispatchRuntime.InstanceProvider = this;
        }

        public void Validate(ContractDescription contractDescription, ServiceEndpoint endpoint)
        {
        }
    }
}
