/*
 * Declares a WCF service behavior that can be applied as an attribute or added to a host. Each of
 * its three IServiceBehavior hooks is empty, so attaching it leaves binding parameters, dispatch
 * behavior and validation as they were.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace DRAVEVIO.Drives.DriveBase
{
    public sealed class AutomapServiceBehavior : Attribute, IServiceBehavior
    {
        /// <summary>
        /// The parameterless constructor lets the class be applied as a bare attribute, written as
        /// [AutomapServiceBehavior].
        /// </summary>
        public AutomapServiceBehavior()
        {
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
             // No contributions.
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
             // No contributions.
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // No contributions.
        }
    }
}
