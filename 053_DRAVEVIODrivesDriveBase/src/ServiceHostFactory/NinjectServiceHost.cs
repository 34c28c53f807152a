/*
 * A ServiceHost that attaches a NinjectInstanceProvider to each contract the service implements,
 * so service instances come from the given kernel.
 */
using Ninject;
using System;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace DRAVEVIO.Drives.DriveBase.ServiceHostFactory
{
    public class NinjectServiceHost : ServiceHost
    {
        public NinjectServiceHost(IKernel kernel, Type serviceType, params Uri[] baseAddresses)
            : base(serviceType, baseAddresses)
        {
            if (kernel == null)
            {
                throw new ArgumentNullException(nameof(kernel));
            }

            // ImplementedContracts has already been filled by the base constructor, which runs
            // before this body.
            foreach (var cd in ImplementedContracts.Values)
            {
                cd.Behaviors.Add(new NinjectInstanceProvider(kernel));
            }
        }
    }
}
