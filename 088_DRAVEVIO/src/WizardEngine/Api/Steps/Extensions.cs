/*
 * Provides extension methods that walk a wizard step's tree of components and its sub-steps, and
 * push configuration values, control creation and refreshes through that tree. Most methods
 * recurse through ChildComponents or SubSteps and repeat the same work on every node. Some hand
 * the work to a Control's InvokeOnGui or BeginInvokeOnGui when a control is given, and otherwise
 * run it directly on the calling thread. Connect wires a step to a context resolved from a child
 * Autofac scope, and GetTitle picks a step title from its configuration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Autofac;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using Microsoft.Practices.Prism.PubSubEvents;

using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.WizardEngine.Api.Steps
{
    public static class Extensions
    {
        public static void Connect(this IWizardStep step, ILifetimeScope container)
        {
            // The registrations go into a child scope, so the step and its package are never added
            // to the outer container. The scope lives on with the context resolved from it, which
            // the step keeps and resolves through (disposed here, every later resolve threw).
            ILifetimeScope child = container.BeginLifetimeScope();
            {
                // A fresh builder is applied to the child scope's registry with Update, so only
                // the child scope can resolve the step and its package.
                ContainerBuilder containerBuilder = new ContainerBuilder();
                // ExternallyOwned keeps Autofac from disposing the step or package when the child
                // scope is disposed.
                containerBuilder.RegisterInstance(step).ExternallyOwned();
                containerBuilder.RegisterInstance(step.Package).As<IPackage>().ExternallyOwned();
                containerBuilder.Update(child.ComponentRegistry);

                step.Connect(child.Resolve<IWizardContext>());
            }
        }

        /// <summary>
        /// Yields nodes in pre-order and lazily, for example root, child A, A's children, then
        /// child B. Each level of depth adds one nested iterator.
        /// </summary>
        public static IEnumerable<IWizardComponent> ComponentDescendantsAndSelf(this IWizardComponent component)
        {
            yield return component;

            foreach (var descendantComponent in component.ChildComponents.SelectMany(c => c.ComponentDescendantsAndSelf()))
                yield return descendantComponent;
        }

        /// <summary>
        /// Creates controls from the bottom up: children are handled before their parent. Children
        /// are still visited when the parent's control already exists, so a partly created tree
        /// gets filled in.
        /// </summary>
        public static void CreateAllControls(this IWizardComponent component, Control baseControl = null)
        {
            foreach (IWizardComponent childComponent in component.ChildComponents)
                CreateAllControls(childComponent, baseControl);

            if (component.IsControlCreated)
                return;

            if (baseControl == null)
            {
                component.InitializeComponentForStepLoading();
            }
            else
            {
                // With a base control, initialization goes through that control's InvokeOnGui
                // instead of running directly.
                baseControl.InvokeOnGui(() => component.InitializeComponentForStepLoading());
            }
        }
        /// <summary>
        /// Returns the components under the step, not the step itself: first the step's own
        /// component trees in pre-order, then each sub-step's components in turn. AddChildren casts
        /// the step to IWizardComponent, so a step that is not also a component throws
        /// InvalidCastException.
        /// </summary>
        public static ICollection<IWizardComponent> GetAllComponents(this IWizardStep step, bool includeSubsteps = true)
        {
          var components = new List<IWizardComponent>();
          AddChildren(step, components, includeSubsteps);
          return components;
        }

        /// <summary>
        /// Gets the localized step title.
        /// </summary>
        public static string GetTitle(this IWizardStep step)
        {
            if (step == null)
                return string.Empty;

            // The configured title is used only when every check below passes. Any failed check
            // falls back to TranslatedDisplayName.
            if (!(step is IDriveStep))
                return step.TranslatedDisplayName;

            // The cast throws if the "StepTitleHandler" entry exists but is not a
            // ConfigurationItem.
            var titleConfig = (ConfigurationItem)step.Configuration["StepTitleHandler"];
            if (titleConfig == null || string.IsNullOrEmpty(titleConfig.Value))
                return step.TranslatedDisplayName;

            var cfg = step.Config as IDriveWizardStepConfig;
            if (cfg == null)
                return step.TranslatedDisplayName;

            // A null BoardType is treated as an empty string. Surrounding spaces are trimmed
            // before the comparison, so " X " matches "X".
            string boardType = cfg.BoardType != null ? cfg.BoardType.Trim() : string.Empty;
            if (string.Equals(boardType, GUIDHelper.NO_BOARD_TYPE))
                return step.TranslatedDisplayName;

            return titleConfig.Value;
        }



        /// <summary>
        /// Determines whether the property is half(!) initialized dynamic property.
        /// </summary>
        /// <param name="propertyDescriptor">The property descriptor.</param>
        /// <returns>
        ///   <c>true</c> if [is dynamic] [the specified property descriptor]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsDynamic(this PropertyDescriptor propertyDescriptor)
        {
            // Both conditions must hold: the type must be assignable to DynamicProperty and must
            // itself be generic. A non-generic DynamicProperty type returns false.
            return propertyDescriptor.PropertyType.IsAssignableTo<DynamicProperty>() && propertyDescriptor.PropertyType.IsGenericType;
        }

        /// <summary>
        /// Prepares the report needed component.
        /// </summary>
        /// <param name="component">The component.</param>
        public static void PrepareNeededForReport(this IWizardComponent component)
        {
            // A disabled component skips its whole subtree, so none of its descendants are
            // updated.
            if (component.Enabled)
            {
                if ((component.OnValueChangeActions != null) && (component.OnValueChangeActions.Count > 0))
                {
                    // Only components with at least one value-change action reload their value,
                    // from their own configuration. No base control is passed, so the update runs
                    // on the calling thread.
                    component.UpdateValue(component.Configuration);
                }

                foreach (IWizardComponent childComponent in component.ChildComponents)
                {
                    childComponent.PrepareNeededForReport();
                }
            }
        }

        /// <summary>
        /// Refreshes all components on WizardStep
        /// </summary>
        /// <param name="component">The component.</param>
        public static void RefreshAll(this IWizardComponent component, bool initializeControlsIfNot = false, Control uiControl = null)
        {
            if (initializeControlsIfNot)
            {
                component.CreateAllControls(uiControl);
            }

            foreach (var childComponent in component.ChildComponents)
            {
                // The test is on this component's IsDisplayed, not the child's. While this
                // component is displayed, none of its children are recursed into.
                if (component.IsDisplayed)
                    continue;

                childComponent.RefreshAll(initializeControlsIfNot, uiControl);
            }

            // A component without a created control is refreshed synchronously. Components with a
            // control hand the refresh to BeginInvokeOnGui, on uiControl if given and otherwise on
            // their own control.
            if (component.IsControlCreated == false)
            {
                component.Refresh();
                return;
            }

            if (uiControl == null)
            {
                component.Control.BeginInvokeOnGui(ctrl => component.Refresh());
            }
            else
            {
                uiControl.BeginInvokeOnGui(ctrl => component.Refresh());
            }
        }

        /// <summary>
        /// Updates all components with values from configuration.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="configuration">The configuration that should update component value.</param>
        public static void UpdateAllValues(this IWizardComponent component, IConfiguration configuration = null, Control baseControl = null)
        {
            // The configuration argument applies only to this root component. Each child is
            // updated from its own Configuration.
            component.UpdateValue(configuration ?? component.Configuration, baseControl);

            foreach (IWizardComponent childComponent in component.ChildComponents)
                UpdateAllValues(childComponent, childComponent.Configuration, baseControl);
        }

        /// <summary>
        /// Updates the component value from configuration.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="configuration">The configuration.</param>
        public static void UpdateValue(this IWizardComponent component, IConfiguration configuration, Control baseControl = null)
        {
            // Without a data binding, only a non-empty default with a mode set changes the value.
            // Otherwise the value is left as it is.
            if (string.IsNullOrEmpty(component.DataBinding))
            {
                if (string.IsNullOrEmpty(component.TranslatedDefaultValue) || component.Mode == ControlMode.NotSet)
                    return;

                if (baseControl != null)
                {
                    baseControl.InvokeOnGui(() => component.Value = component.TranslatedDefaultValue);
                }
                else
                {
                    component.Value = component.TranslatedDefaultValue;
                }

                return;
            }
            // The cast throws if the bound item is not a ConfigurationItem. A null configuration
            // throws here too, because this line is reached only when DataBinding is set.
            var configItem = (ConfigurationItem)configuration[component.DataBinding];

            //if configuration does not have an item or the component is hidden then the default or an empty value is used.
            if (configItem == null || component.Visible == false)
            {
                // A missing item or a hidden component never keeps its old value. It gets the
                // default when one exists and the mode is set; otherwise it gets an empty string,
                // even when the mode is NotSet.
                if (string.IsNullOrEmpty(component.TranslatedDefaultValue) == false && component.Mode != ControlMode.NotSet)
                {
                    if (baseControl != null)
                    {
                        baseControl.InvokeOnGui(() => component.Value = component.TranslatedDefaultValue);
                    }
                    else
                    {
                        component.Value = component.TranslatedDefaultValue;
                    }
                }
                else
                {
                    if (baseControl != null)
                    {
                        baseControl.InvokeOnGui(() => component.Value = string.Empty);
                    }
                    else
                    {
                        component.Value = string.Empty;
                    }
                }
                return;
            }

            //Without a control mode the value is not changed.
            if (component.Mode == ControlMode.NotSet)
                return;

            if (baseControl != null)
            {
                baseControl.InvokeOnGui(() => component.SetValue(configItem));
            }
            else
            {
                component.SetValue(configItem);
            }
        }

        /// <summary>
        /// Adds the component and all its child components.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="components">The components.</param>
        private static void AddComponentAndChildren(object component, ICollection<IWizardComponent> components)
        {
            // Adds nodes in pre-order: the component itself, then each child's subtree.
            components.Add((IWizardComponent)component);
            foreach (IWizardComponent childComponent in ((IWizardComponent)component).ChildComponents)
                AddComponentAndChildren(childComponent, components);
        }

        /// <summary>
        /// Adds the children.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="components">The components.</param>
        private static void AddChildren(object parent, ICollection<IWizardComponent> components, bool includeSubSteps = true)
        {
            // The parent must be both an IWizardComponent and an IWizardStep. When sub-steps are
            // included, it is cast to each in turn.
            foreach (IWizardComponent childComponent in ((IWizardComponent)parent).ChildComponents)
                AddComponentAndChildren(childComponent, components);
            if (!includeSubSteps)
                return;
            // Sub-steps are always walked to full depth once inclusion is on.
            foreach (IWizardStep subStep in ((IWizardStep)parent).SubSteps)
                AddChildren(subStep, components, true);
        }
        
        /// <summary>
        /// Yields steps in pre-order and lazily: the step, then each sub-step's subtree in order.
        /// </summary>
        public static IEnumerable<IWizardStep> StepDescendantsAndSelf(this IWizardStep step)
        {
            yield return step; 

            foreach (var descendantStep in step.SubSteps.SelectMany(s => s.StepDescendantsAndSelf()))
                yield return descendantStep;
        }
    }
}
