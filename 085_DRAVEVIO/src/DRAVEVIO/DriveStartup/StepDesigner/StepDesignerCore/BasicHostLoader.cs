using DRAVEVIO.DriveStartup.WindowsControlLibrary;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Core.Lib.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore
{
    /// <summary>
    /// Implementation of the BasicDesignerLoader, in order to replace the IndirectDesignerLoader.
    /// </summary>
    [SuppressMessage("Warning", "BC1307:Naming Violation - Incorrect file name.", Justification = "since this class is a adjustment of IndirectDesignerLoader. It was added to the StepDesignerCode folder.")]
    public class BasicHostLoader : BasicDesignerLoader
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the BasicHostLoader class with the supplied parameters.
        /// </summary>
        /// <param name="rootComponentType">The type of the <see cref="IDesignerHost.RootComponent"/> to be used within the <see cref="IDesignerHost" />.</param>
        /// <param name="step">The step to be adjusted with the help of the designer.</param>
        public BasicHostLoader(Type rootComponentType, IWizardStep step)
        {
            // Both the root component type and the step must be non-null.
            new { rootComponentType, step }.CheckNotNull();
            this.rootComponentType = rootComponentType;
            this.step = step;
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Allows derived classes to manage serialization manager state during a flush operation.
        /// </summary>
        /// <param name="serializationManager">The serialization manager used during the loading process.</param>
        protected override void PerformFlush(IDesignerSerializationManager serializationManager)
        {
        }

        /// <summary>
        /// Method to add root step control to Mainview control.
        /// </summary>
        /// <param name="designerSerializationManager">The serialization manager used during the loading process.</param>
        protected override void PerformLoad(IDesignerSerializationManager designerSerializationManager)
        {
            // The host is cached because AddSingleComponentToDesigner, OnComponentChanged and
            // Dispose use it after the load. They depend on PerformLoad having run first.
            loaderHost = LoaderHost;
            if (loaderHost == null)
            {
                throw new ArgumentNullException(nameof(designerSerializationManager));
            }

            ArrayList errors = new ArrayList();

            // Only the exact UserControl type is accepted. Derived types fall through to the
            // exception.
            if (rootComponentType == typeof(UserControl))
            {
                loaderHost.CreateComponent(typeof(UserControl));
            }
            else
            {
                throw new InvalidOperationException("The root component type for this DesignerLoader has to be a UserControl. Instead it is: " + rootComponentType?.ToString()); 
            }

            string rootComponentName = DesignerHandlingMode.ProvidedComponent.ToString();

            GeneratePageAsLink(step);

            // The handler is attached only after the initial page has been generated.
            if (loaderHost.GetService(typeof(IComponentChangeService)) is IComponentChangeService componentChangeService)
            {
                componentChangeService.ComponentChanged += OnComponentChanged;
            }

            // Load completes under the ProvidedComponent name with an empty error list.
            loaderHost.EndLoad(rootComponentName, true, errors);
        }

        /// <summary>
        /// Adds all child components of the step to the DesignerHost container and their controls to the root control.
        /// </summary>
        /// <param name="wizardStep">The step whose components are added.</param>
        private void GeneratePageAsLink(IWizardStep wizardStep)
        {
            IComponentChangeService componentChangeService = (IComponentChangeService)loaderHost.GetService(typeof(IComponentChangeService));
            AddComponentsRecursive(wizardStep, componentChangeService);

            // Only the direct children of the step are placed on the root control. Nested controls
            // stay inside their own parents.
            Control[] activeControls = (wizardStep as IWizardComponent).ChildComponents.Select(comp => comp.Control).ToArray();

            for (int i = 0; i < activeControls.Length; i++)
            {
                var currentControl = activeControls[i];
                (loaderHost.RootComponent as Control).Controls.Add(currentControl);
            }

            var rootComponentName = DesignerHandlingMode.ProvidedComponent.ToString();
            componentChangeService.OnComponentChanging(loaderHost.RootComponent, TypeDescriptor.GetProperties(loaderHost.RootComponent)[rootComponentName]);
        }

        public void AddSingleComponentToDesigner(IWizardComponent component)
        {
            (step as IWizardComponent).ChildComponents.Add(component);

            IComponentChangeService componentChangeService = (IComponentChangeService)loaderHost.GetService(typeof(IComponentChangeService));
            // The control is registered with the designer container before it is parented to the
            // root control.
            loaderHost.Container.Add(component.Control);

            Control rootControl = loaderHost.RootComponent as Control;
            rootControl.Controls.Add(component.Control);
            // Index 0 moves the new control to the front of the root's z-order, above the controls
            // already present.
            rootControl.Controls.SetChildIndex(component.Control, 0);

            var rootComponentName = DesignerHandlingMode.ProvidedComponent.ToString();
            // The change is announced for both the control's parent and the root, under the
            // ProvidedComponent property name that OnComponentChanged listens for.
            componentChangeService.OnComponentChanging(component.Control.Parent, TypeDescriptor.GetProperties(loaderHost.RootComponent)[rootComponentName]);
            componentChangeService.OnComponentChanging(loaderHost.RootComponent, TypeDescriptor.GetProperties(loaderHost.RootComponent)[rootComponentName]);

            AddComponentsRecursive(component, componentChangeService);
        }

        private IWizardComponent FindCorrespondingComponent(IEnumerable<IWizardComponent> currentlyAvailableComponentContainer, Control correspondingControl)
        {
            foreach (var child in currentlyAvailableComponentContainer)
            {
                if (child.Control == correspondingControl)
                {
                    return child;
                }
            }
            // Null means that no component owns the control. The caller then skips that control
            // and does not recurse into it.
            return null;
        }

        /// <summary>
        /// From the custom controls, all controls that are hosts for other custom controls will be placed into a list.
        /// The list will than be iterated in order to search the WizardComponent that corresponds to the host control.
        /// If a corresponding WizardComponent is found, a recursive call of this method will iterate all custom controls that are hosted by this host.
        /// </summary>
        /// <param name="activeControls">The controls currently hosted by the container.</param>
        /// <param name="containerOfNewComponents">The component that receives the corresponding components.</param>
        /// <param name="removableComponents">The components that are searched for corresponding components.</param>
        /// <param name="alreadyAddedControls">The controls of the components already held by the container.</param>
        private void GenerateCollectionWithCorrespondingComponents(IEnumerable<Control> activeControls, IWizardComponent containerOfNewComponents, ICollection<IWizardComponent> removableComponents, IEnumerable<Control> alreadyAddedControls)
        {
            // The flattened list is built once, before any parent or child collection is changed
            // here, so lookups do not depend on the order of the moves.
            List<IWizardComponent> currentlyAvailableComponentContainer = removableComponents.Descendants(x => x.ChildComponents).ToList();
            // The union also walks controls that belonged to the container but are no longer
            // hosted. Their components are detached from their old parent below, but they are
            // re-added only if the control is still active (see the condition on
            // containerOfNewComponents).
            foreach (var activeControl in activeControls.Union(alreadyAddedControls).ToList())
            {
                IWizardComponent correspondingComponent = FindCorrespondingComponent(currentlyAvailableComponentContainer, activeControl);
                if (correspondingComponent != null)
                {
                    if (removableComponents.Contains(correspondingComponent))
                    {
                        removableComponents.Remove(correspondingComponent);
                    }
                    if (correspondingComponent.ParentComponent != null)
                    {
                        correspondingComponent.ParentComponent.ChildComponents.Remove(correspondingComponent);
                    }
                    // A component is re-attached only when its control is among the active
                    // controls of this level. This keeps it from being added twice.
                    if (!containerOfNewComponents.ChildComponents.Contains(correspondingComponent) && activeControls.Any(x => correspondingComponent.Control == x))
                    {
                        containerOfNewComponents.ChildComponents.Add(correspondingComponent);
                    }
                    List<Control> childControlsContainer = correspondingComponent.ChildComponents.Select(x => x.Control).ToList();

                    // Tab pages are held in TabPages rather than searched through Controls, so tab
                    // controls recurse over their pages.
                    if (activeControl is TabControl tabControl)
                    {
                        GenerateCollectionWithCorrespondingComponents(tabControl.TabPages.OfType<Control>(), correspondingComponent, removableComponents, childControlsContainer);
                    }
                    else
                    {
                        GenerateCollectionWithCorrespondingComponents(activeControl.Controls.OfType<Control>(), correspondingComponent, removableComponents, childControlsContainer);
                    }
                }

            }
        }

        /// <summary>
        /// Dispose() implementation.
        /// </summary>
        public override void Dispose()
        {
            // Detaches the handler so that later change notifications no longer resync the step.
            IComponentChangeService componentChangeService = loaderHost.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (componentChangeService != null)
            {
                componentChangeService.ComponentChanged -= OnComponentChanged;
            }
        }

        /// <summary>
        /// Method to add sub steps recursively if they are not top level.
        /// </summary>
        /// <param name="component">WizardComponent</param>
        /// <param name="changeService">Handles the change service of the wizard</param>
        private void AddComponentsRecursive(IWizardComponent component, IComponentChangeService changeService)
        {
            foreach (IWizardComponent child in component.ChildComponents)
            {
                // Descendants are handled before the child itself, so the deepest controls enter
                // the container first. Each child's dynamic properties are updated only after its
                // control is added.
                AddComponentsRecursive(child, changeService);
                loaderHost.Container.Add(child.Control);
                child.UpdateDynamicProperties();
                var rootComponentName = DesignerHandlingMode.ProvidedComponent.ToString();
                changeService.OnComponentChanging(child.Control.Parent, TypeDescriptor.GetProperties(child.Control.Parent)[rootComponentName]);
            }
        }

        /// <summary>
        /// Synchronizes the wizard components of the step with the controls of the root component.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">ComponentChangedEventArgs</param>
        private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            // Only changes reported against the member whose display name is the ProvidedComponent
            // mode name trigger a resync. GeneratePageAsLink, AddSingleComponentToDesigner and
            // AddComponentsRecursive announce changes under that same name, so renaming either
            // side stops the synchronisation.
            if (e.Member != null && e.Member.DisplayName == DesignerHandlingMode.ProvidedComponent.ToString())
            {
                Control rootControl = ((IDesignerHost)loaderHost.GetService(typeof(IDesignerHost))).RootComponent as Control;
                // The step serves as both the container that receives components and the source
                // collection they are taken from. Its current child controls are passed as the
                // already-added set, so components whose controls have left the surface are still
                // visited and detached.
                GenerateCollectionWithCorrespondingComponents(rootControl.Controls.OfType<Control>(), step, (step as IWizardComponent).ChildComponents, (step as IWizardComponent).ChildComponents.Select(x => x.Control));
            }
        }

        #endregion Methods

        #region Fields

        private readonly Type rootComponentType;
        private readonly IWizardStep step;
        private IDesignerLoaderHost loaderHost;

        #endregion Fields
    }
}
