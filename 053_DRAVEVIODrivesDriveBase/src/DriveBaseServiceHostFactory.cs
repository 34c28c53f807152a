using System;
using System.IdentityModel.Selectors;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Description;
using System.ServiceModel.Security.Tokens;
using System.Threading;

namespace DRAVEVIO.Drives.DriveBase
{
    /// <summary>
    /// HostServiceFactory for DriveBase services.
    /// </summary>
    public class DriveBaseServiceHostFactory : ServiceHostFactory
    {
        /// <summary>
        /// Holds the last values passed to CreateServiceHost; one
        /// factory instance serves all hosts it creates.
        /// </summary>
        private Type _incomingServiceType;
        private Uri[] _incomingBaseAddresses;

        /// <summary>
        /// Called when [service host faulted].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnServiceHostFaulted(object sender, EventArgs e)
        {
            ((ICommunicationObject)sender).Abort();
            // The faulted host is aborted first so its endpoints are released before a replacement
            // opens on the same addresses.
            ServiceHost faultedHost = (ServiceHost)sender;
            Uri[] faultedBaseAddresses = new Uri[faultedHost.BaseAddresses.Count];
            faultedHost.BaseAddresses.CopyTo(faultedBaseAddresses, 0);
            ServiceHost ssvf = new ServiceHost(faultedHost.Description.ServiceType,
              faultedBaseAddresses);
            // Re-subscribes so the new host is also replaced if it faults.
            ssvf.Faulted += OnServiceHostFaulted;
            //wait a bit to allow the system to reset itself.
            Thread.Sleep(TimeSpan.FromSeconds(10));
            // Blocks the faulting thread for the 10-second wait; an exception from Open is not
            // caught here.
            ssvf.Open();
        }

        /// <summary>
        /// Creates the service host.
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        /// <param name="baseAddresses">The base addresses.</param>
        /// <returns>ServiceHost.</returns>
        protected override ServiceHost CreateServiceHost(Type serviceType, Uri[] baseAddresses)
        {
            _incomingServiceType = serviceType;
            _incomingBaseAddresses = baseAddresses;

            ServiceHost host = new ServiceHost(serviceType, baseAddresses);
            host.Faulted += OnServiceHostFaulted;
            return host;
        }
    }
}
