/*
 * Autofac module that binds the security interfaces to their implementations, so resolving the
 * manager also supplies its directory client through the constructor.
 */
using DRAVEVIO.DS.ActiveDirectory.Client;
using Autofac;
using DRAVEVIO.DS.Security.Api.Authentication.ActiveDirectory;
using DRAVEVIO.DS.Security.Api.Authentication.ActiveDirectory.Client;
using DRAVEVIO.DS.Security.Authentication.ActiveDirectory;

namespace DRAVEVIO.DS.Security
{
    public class SecurityAutofacModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            // With no lifetime given, Autofac builds a new instance on each resolve.
            builder.RegisterType<ADAuthenticationManager>().As<IAdAuthenticationManager>();
            builder.RegisterType<ActiveDirectoryClient>().As<IActiveDirectoryClient>();
        }
    }
}
