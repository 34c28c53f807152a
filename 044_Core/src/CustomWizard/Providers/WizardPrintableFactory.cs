/*
 * Builds printables by resolving a WizardPrintable from the Unity container and initializing it
 * with the configuration, printing parameters and value provider before returning it.
 */
namespace Core.CustomWizard.Providers
{
    using Interfaces;
    using Lib.Interface;
    using Unity;
    using Models;

    internal class WizardPrintableFactory : IWizardPrintableFactory
    {
        private readonly IUnityContainer _container;

        public WizardPrintableFactory(IUnityContainer container)
        {
            _container = container;
        }

        public IPrintable Create(WizardConfiguration configuration, PrintingParameters parameters, IWizardComponentValueProvider provider)
        {
            WizardPrintable printable = _container.Resolve<WizardPrintable>();
            // Initialize runs before the object is returned, so callers always receive a set-up
            // instance.
            printable.Initialize(configuration, parameters, provider);
            return printable;
        }
    }
}
