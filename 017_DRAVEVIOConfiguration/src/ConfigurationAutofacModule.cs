/*
 * Autofac module that wires up the configuration layer. It registers one ConfigurationResolver
 * built with the injected logger manager and four configuration providers as singletons. It also
 * adds a registration source that answers requests for IDriveParameters sequences by reading the
 * board parameters provider. Consumers taking IEnumerable<IDriveParameters> therefore get the
 * provider's list, not Autofac's default collection of separately registered components.
 */
using DRAVEVIO.Configuration.Providers;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Utils;
using Autofac;
using Autofac.Core;
using Autofac.Core.Activators.Delegate;
using Autofac.Core.Lifetime;
using Autofac.Core.Registration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.Configuration
{
    public class ConfigurationAutofacModule : Module
    {
        private readonly IDSLoggerManager _loggerManager;

        public ConfigurationAutofacModule(IDSLoggerManager loggerManager)
        {
            _loggerManager = loggerManager;
        }

        protected override void Load(ContainerBuilder builder)
        {
            //configuration
            base.Load(builder);
            // Built here so it receives the logger manager passed to the module constructor.
            var configurationResolver = new ConfigurationResolver(_loggerManager);
            builder.RegisterInstance(configurationResolver).As<IConfigurationResolver>().SingleInstance();
            builder.RegisterSource(new BoardParameterRegistrationSource());
            builder.RegisterType<BoardParametersConfigurationProvider>().As<IBoardParametersConfigurationProvider>().SingleInstance();
            builder.RegisterType<CommonFieldReportConfigurationProvider>().As<ICommonFieldReportConfigurationProvider>().SingleInstance();
            builder.RegisterType<SecurityConfigurationProvider>().As<ISecurityConfigurationProvider>().SingleInstance();
            builder.RegisterType<ApplicationConfigurationProvider>().As<IApplicationConfigurationProvider>().SingleInstance();
        }

        private class BoardParameterRegistrationSource : IRegistrationSource
        {
            public bool IsAdapterForIndividualComponents => false;

            public IEnumerable<IComponentRegistration> RegistrationsFor(
                Service s, 
                Func<Service, IEnumerable<IComponentRegistration>> _)
            {
                var st = s as IServiceWithType;
                // Matches any requested type that implements IEnumerable<IDriveParameters>, such
                // as that interface itself or List<IDriveParameters>. Keyed or untyped services
                // get no registration.
                if (st == null || !typeof(IEnumerable<IDriveParameters>).IsAssignableFrom(st.ServiceType))
                    return Enumerable.Empty<IComponentRegistration>();

                var r = new ComponentRegistration(
                            Guid.NewGuid(),
                            new DelegateActivator(
                                st.ServiceType,
                                (c, p) =>
                                {
                                    var provider = c.Resolve<IBoardParametersConfigurationProvider>();
                                    // The provider is resolved on each activation, and a null
                                    // provider gives null rather than throwing.
                                    return provider?.BoardParameters;
                                }),
                            new CurrentScopeLifetime(),
                            InstanceSharing.None,
                            InstanceOwnership.OwnedByLifetimeScope,
                            new[] { s },
                            new Dictionary<string, object>());

                return new[] { r };
            }
        }
    }
}
