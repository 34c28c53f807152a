/*
 * Links designer controls to the wizard components of the navigation service's current step.
 * Creating a control from a toolbox type first lets a registered control factory swap the type,
 * then builds the component, checks its amount against the step's existing components, adds it to
 * the step's children, registers a control factory for it, and obtains its control by reflection.
 * Lookups and deletions walk the current step's component tree and match components by their
 * control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.ComponentFactory;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.StepDesigner.Core.Api.Components.Creation;
using DRAVEVIO.StepDesigner.Core.Api.Components.Creation.Builders;
using DRAVEVIO.StepDesigner.Core.Validation;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore
{
    public class DesignerEngine : IDesignerEngine
    {
        private readonly IComponentBuilderFactory _componentBuilderFactory;
        private readonly IControlFactoryProvider _controlFactoryProvider;
        private readonly IDSLoggerManager _loggerManager;
        private readonly INavigationService _navigationService;

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public DesignerEngine(INavigationService navigationService, IComponentBuilderFactory componentBuilderFactory,
            IControlFactoryProvider controlFactoryProvider, IDSLoggerManager loggerManager)
        {
            _loggerManager = loggerManager;
            _componentBuilderFactory = componentBuilderFactory;
            _navigationService = navigationService;
            _controlFactoryProvider = controlFactoryProvider;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public void ControlDeleted(Control control)
        {
            // Searches the whole tree of the current step, the step itself included, for the
            // component whose control is this instance.
            IWizardComponent wizardComponent = GetAllComponents().FirstOrDefault(c => c.Control == control);
            // Detaching it from its parent's child list means later tree walks no longer yield it.
            wizardComponent.ParentComponent.ChildComponents.Remove(wizardComponent);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public Control CreateControlInstanceFromType(Type toolboxType)
        {
            // The new component is added to the current step, so creation stops here before any
            // builder or factory work is done.
            if (_navigationService.CurrentStep == null)
            {
                throw new InvalidOperationException($"{nameof(_navigationService.CurrentStep)} shouldn't be null");
            }
            // The builder is chosen for the possibly swapped type, not for the toolbox type that
            // was passed in.
            toolboxType = ChangeTypeForControlFactoryProvider(toolboxType);
            IWizardComponent wizardComponent = _componentBuilderFactory.GetBuilder(toolboxType).Construct();
            // The component is added to the step before its factory is registered and its control
            // is created.
            AddComponentToWizard(wizardComponent);
            _controlFactoryProvider.RegisterControlFactory(wizardComponent);

            return GetControlInstance(wizardComponent);
        }

        /// <summary>
        /// Yields the current step first, then its descendants, with a null child list treated as
        /// empty; with no service or step the sequence is empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public IEnumerable<IWizardComponent> GetAllComponents()
        {
            // Get all components from the wizard
            return _navigationService?.CurrentStep == null
                ? Enumerable.Empty<IWizardComponent>()
                : new IWizardComponent[] { _navigationService.CurrentStep }.Descendants(c => c.ChildComponents ?? new List<IWizardComponent>());
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public IWizardComponent GetComponentForControl(Control control)
        {
            // Returns null when no component in the current step owns this control.
            return GetAllComponents().FirstOrDefault(c => c.Control == control);
        }

        private void AddComponentToWizard(IWizardComponent component)
        {
            // The check runs while the new component is not yet among the step's components.
            ComponentAmountVerifier.VerifyAmount(component, GetAllComponents());
            _navigationService.CurrentStep.ChildComponents.Add(component);
        }

        private Type ChangeTypeForControlFactoryProvider(Type component)
        {
            IControlFactory factory = _controlFactoryProvider.GetControlFactory(component);
            // With no factory for the type, it is returned unchanged.
            if (factory != null)
            {
                _loggerManager.LogInformation("Change type of {0} used in Step Designer", component);
                component = factory.ChangeType(component);
                _loggerManager.LogInformation("Use default control: {0}", component);
            }

            return component;
        }

        /// <summary>
        /// The method is invoked with no arguments, and its result is cast to Control.
        /// </summary>
        private static Control GetControlInstance(IWizardComponent component)
        {
            // The control comes from the component's protected CreateControlWithDefaults, looked up
            // by name, so renaming that method breaks this call at runtime.
            return (Control)component.GetType()
                .GetMethod("CreateControlWithDefaults", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(component, null);
        }
    }
}
