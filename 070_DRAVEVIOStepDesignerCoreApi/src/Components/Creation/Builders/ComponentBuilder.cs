/*
 * Builds a wizard component of type T for the designer. Construct resolves T from the Autofac
 * container and lets a subclass adjust it in ConfigureComponent. It then injects properties, sets
 * design mode and connects the component to a resolved wizard context. Subclasses can call
 * GetAllComponents to inspect the components under the navigation service's current step.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using Autofac;
using Core.Lib.Extensions;
using System.Collections.Generic;

namespace DRAVEVIO.StepDesigner.Core.Api.Components.Creation.Builders
{
    public abstract class ComponentBuilder<T> : IComponentBuilder where T : IWizardComponent
    {
        private readonly IComponentContext _context;
        private readonly INavigationService _navigationService;

        protected ComponentBuilder(IComponentContext context, INavigationService navigationService)
        {
            _context = context;
            _navigationService = navigationService;
        }

        public IWizardComponent Construct()
        {
            T component = default(T);
            component = CreateInstance();
            ConfigureComponent(component);
            // This runs after ConfigureComponent, so the component is connected to the wizard
            // context only once the subclass settings are in place.
            InitializeComponent(component);
            return component;
        }

        protected virtual void ConfigureComponent(T component)
        {

        }

        /// <summary>
        /// Return collection containing all direct childs and childs childs
        /// </summary>
        protected IEnumerable<IWizardComponent> GetAllComponents()
        {
            // The current step is wrapped in a one-element array so the Descendants extension can
            // walk ChildComponents down from it.
            return new IWizardComponent[] { _navigationService.CurrentStep }.Descendants(comp => comp.ChildComponents);
        }

        private T CreateInstance()
        {
            return _context.Resolve<T>();
        }

        private void InitializeComponent(T component)
        {
            _context.InjectProperties(component);
            component.IsDesignMode = true;

            IWizardContext wizardContext = _context.Resolve<IWizardContext>();
            component.Connect(wizardContext);
        }
    }
}
