/*
 * Builds wizard components of type T by running the base builder's configuration and then giving
 * each component an identifier. The identifier comes from ControlIdGenerator, fed with the runtime
 * type of a control the component creates and with GetAllComponents(). The data logger and plot
 * builders add one step after that: they bind data using the identifier the default builder has
 * just assigned.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.StepDesigner.Core.Api.Components.Creation.Builders;

namespace DRAVEVIO.DriveStartup.Components.Components.Creation.Builders
{
	public class DefaultComponentBuilder<T> : ComponentBuilder<T>
		where T: IWizardComponent
	{
		public DefaultComponentBuilder(Autofac.IComponentContext context, INavigationService navigationService)
			: base(context, navigationService)
		{

		}

		protected override void ConfigureComponent(T component)
		{
			base.ConfigureComponent(component);

			// A control is created here only to read its runtime type; the identifier is computed
			// from that type and the collection returned by GetAllComponents().
			component.Identyfier = ControlIdGenerator.GenerateIdentyfier(component.CreateControl().GetType(), GetAllComponents());
		}
	}

	public class DsDataLoggerComponentBuilder: DefaultComponentBuilder<DsDataLoggerComponent>
	{
		public DsDataLoggerComponentBuilder(Autofac.IComponentContext context, INavigationService navigationService)
			: base(context, navigationService)
		{

		}

		protected override void ConfigureComponent(DsDataLoggerComponent component)
		{
			base.ConfigureComponent(component);
			// This must follow base.ConfigureComponent, because that call assigns Identyfier;
			// binding first would use whatever value Identyfier held before.
			component.SetDataBinding(component.Identyfier);
		}
	}

	public class DsPlotComponentBuilder: DefaultComponentBuilder<DsPlot>
	{
		public DsPlotComponentBuilder(Autofac.IComponentContext context, INavigationService navigationService)
			: base(context, navigationService)
		{

		}

		protected override void ConfigureComponent(DsPlot component)
		{
			base.ConfigureComponent(component);
			// Same ordering rule as the data logger builder: the binding reads the Identyfier set
			// by the base call.
			component.SetDataBinding(component.Identyfier);
		}
	}
}
