namespace DRAVEVIO.DS.DataAccess
{
    using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;
    using DRAVEVIO.DS.DataAccess.WebServices.CommonFieldReport;
    using DRAVEVIO.DS.MoR.Client;
    using Autofac;

    /// <summary>
    /// Registration module for data access.
    /// </summary>
    /// <seealso cref="Autofac.Module" />
    public class DataAccessAutofacModule : Module
    {
        /// <summary>
        /// Override to add registrations to the container.
        /// </summary>
        /// <remarks>
        /// Note that the ContainerBuilder parameter is unique to this module.
        /// </remarks>
        /// <param name="builder">The builder through which components can be registered.</param>
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Each manager is registered as a single instance, so every consumer in the container
            // shares one object and its state.
            builder.RegisterType<CfrManager>().As<ICfrManager>().SingleInstance();
            builder.RegisterType<CommonBoardStructureManager>().As<ICommonBoardStructureManager>().SingleInstance();
            // One shared proxy creator serves both the CfrWebServiceProxyCreator type and the
            // ICfrWebServiceProxyCreator interface, so both resolve to the same instance.
            builder.RegisterType<MoRWebServiceProxyClientCreator>().As<CfrWebServiceProxyCreator>().As<ICfrWebServiceProxyCreator>().SingleInstance();
            builder.RegisterType<SelectionListsManager>().As<ISelectionListsManager>().SingleInstance();
        }
    }
}
