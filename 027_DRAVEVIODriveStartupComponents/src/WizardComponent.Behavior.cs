using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.WizardEngine.TypeDescriptors;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Components
{

    /// <summary>
    /// Represents a base class for all GUI step components that are displayed within the body of a step.
    /// </summary>
    public abstract partial class WizardComponent : IWizardConnectable, IWizardComponent, IDisposable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void DetachFromEvents()
        {
            // The same conditions are used here as when attaching, so that only handlers that were
            // added are removed.
            if (this.OnClickActions.Any() && Control != null)
                Control.Click -= OnClicked;

            if (this.HasBackPieceGraphics && Control != null)
            {
                Control.SizeChanged -= Control_SizeChanged;
                Control.LocationChanged -= Control_LocationChanged;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Control_SizeChanged(object sender, EventArgs e)
        {
            UpdateBackPieceGraphics();
        }

        void Control_LocationChanged(object sender, EventArgs e)
        {
            UpdateBackPieceGraphics();
        }

        /// <summary>
        /// Components that draw a back piece behind their control say so and redraw it here when
        /// the control moves or resizes; the base component draws none.
        /// </summary>
        protected virtual bool HasBackPieceGraphics => false;

        protected virtual void UpdateBackPieceGraphics()
        {
        }

        /// <summary>
        /// Shows the hidden subcomponents of this component.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void DisplaySubComponents()
        {
            // Every child control is assumed to exist; a child with a null Control would throw
            // here.
            ChildComponents.ForEach(cc => cc.Control.Show());
        }

        protected virtual IDriveLanguageTranslationsProvider DriveLanguageTranslationsProvider
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Config.DriveLanguageTranslationsProvider; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Config.DriveLanguageTranslationsProvider = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void createComponentTypeDescriptorProvider()
        {
            // first remove any previously resigter type descriptor provider.
            removeComponentTypeDescriptionProvider();
            this.m_typeDescriptorProvider =
                new GenericComponentControlTypeDescriptorProvider(TypeDescriptor.GetProvider(Control.GetType()), Config);
            TypeDescriptor.AddProvider(this.m_typeDescriptorProvider, Control);
        }

        /// <summary>
        /// Removes the component type description provider from the TypeDescriptor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void removeComponentTypeDescriptionProvider()
        {
            if (this.m_typeDescriptorProvider != null)
            {
                // The provider is disposed and cleared even when the control is already gone and
                // unregistration cannot happen.
                if (Control != null)
                    TypeDescriptor.RemoveProvider(this.m_typeDescriptorProvider, Control);
                this.m_typeDescriptorProvider.Dispose();
                this.m_typeDescriptorProvider = null;
            }
        }

        /// <summary>
        /// Initializes the comonent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void InitializeControl()
        {
            // The type descriptor provider is registered before the control is updated from
            // configuration, so that property lookups during the update go through it.
            createComponentTypeDescriptorProvider();
            InitializeFromConfig();
            disableIfNotAlwaysEnable();
            // Visibility is set after enabling and before events are attached, so handlers do not
            // see the initial state being set.
            Control.Visible = Visible;
            AttachToEvents();
        }

        /// <summary>
        /// Called when configuration has been changed.
        /// </summary>
        /// <param name="e">Event args containing the new configuration</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnConfigurationChanged(ConfigurationChangedEventArgs e)
        {
            // Only a change of this component's item is applied, and only in Write mode.
            if (e.Item.Name == DataBinding && Mode == ControlMode.Write)
            {
                SetValue(e.Item);
            }
        }

        /// <summary>
        /// Special action that contains actions that are executed when the configpkg and or drive changes language.
        /// </summary>
        /// <param name="configpkgLanguageEnum"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnConfigpkgLanguageChanged(int configpkgLanguageEnum)
        {
            // An unchanged language returns early, which also stops the recursion into children
            // from repeating work.
            if (CurrentConfigpkgLanguageEnum == configpkgLanguageEnum) { return; }
            // The language is stored before translating, so that the translation reads the new
            // value.
            Config.OnConfigpkgLanguageChanged(configpkgLanguageEnum);
            RefreshTranslatedTexts();
            TranslatedTextsChanged?.Invoke(this, null);
            ChildComponents.ForEach(childComponents => childComponents.OnConfigpkgLanguageChanged(configpkgLanguageEnum));
        }

        /// <summary>
        /// Action when application culture has changed.
        /// It's meant to update component that doesn't have its own 
        /// translation provider, that is using the application culture
        /// instance, such as tooltip.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnApplicationLanguageChanged() { }

        /// <summary>
        /// Special action that contains actions that are executed when drive changes language.
        /// </summary>
        /// <param name="driveLanguageEnum"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnDriveLanguageChanged(int driveLanguageEnum)
        {
            // As with the package language, the new value is stored before translating and then
            // passed on to every child.
            if (CurrentDriveLanguageEnum == driveLanguageEnum) { return; }
            Config.OnDriveLanguageChanged(driveLanguageEnum);
            RefreshTranslatedTexts();
            TranslatedTextsChanged?.Invoke(this, null);
            ChildComponents.ForEach(childComponents => childComponents.OnDriveLanguageChanged(driveLanguageEnum));
        }

        /// <summary>
        /// Sets the tab order of this components and the tab order of all child component, automaticly incrementing
        /// the tab order of each new component.
        /// </summary>
        /// <param name="tabOrder">Tab order to start with set to 1 by default.</param>
        /// <returns>The tab order of the current node and all child components combined + 1</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual int SetTabOrder(int tabOrder = 1)
        {
            // Children are ordered by their current TabIndex first, with their row used only to
            // break ties between equal indexes.
            var orderedChildren =
                ChildComponents.OrderBy(c => c.Control.TabIndex).ThenBy(c => c.Row).ToList();

            // Set the tab order for the current from the method parameter.
            this.Control.TabIndex = tabOrder++;
            // Leaf children take one index each; a child with children is renumbered recursively,
            // which requires it to be a WizardComponent for the cast below to succeed.
            foreach (var component in orderedChildren)
            {
                // Here we only increment the tab for child nodes without children, because the next child node with children
                // will increment it internally. And to fulfill that behavior, we don't multiple tab order indexes, 
                //	hence, we have to subtract 1 from component.SetTabOrder(tabOrder).
                // If no children are available.
                if (component.ChildComponents.Count == 0)
                {
                    component.Control.TabIndex = tabOrder++;
                }
                    // If children are available, use return value of the method call.
                else
                {
                    // A child with children numbers itself and its subtree, then returns one past
                    // the next free index, so the + 1 here adds a further gap; e.g. starting at 5,
                    // a child with two leaf children takes 5..7, returns 9, and the next sibling
                    // gets 10.
                    tabOrder = ((WizardComponent) component).SetTabOrder(tabOrder) + 1;
                }
            }

            // The caller receives one more than the next free index, so every nested level leaves
            // a gap in the numbering rather than a dense sequence.
            return tabOrder + 1;
        }

        /// <summary>
        /// Updates the configuration <see cref="IComponentConfig.Width"/> and <see cref="IComponentConfig.Height"/>  with the current 
        /// controls width and height, hence bypasses the restiction of updating the control size with values
        /// from the XML if the control has its <see cref="Control.Dock"/> property set to a value other 
        /// than <see cref="DockStyle.Fill"/> or <see cref="DockStyle.None"/>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void UpdateConfigWithControlSize()
        {
            // Only the dimension the dock does not control is written back to the configuration;
            // the dimension set by the dock is cleared, so the stored values never fight the
            // docking layout.
            switch (Control.Dock)
            {
                case DockStyle.Top:
                case DockStyle.Bottom:
                    if (Config.Height != Control.Height)
                        Config.Height = Control.Height;
                    if (Config.Width.HasValue)
                        Config.Width = null;
                    break;
                case DockStyle.Left:
                case DockStyle.Right:
                    if (Config.Width != Control.Width)
                        Config.Width = Control.Width;
                    if (Config.Height.HasValue)
                        Config.Height = null;
                    break;
                case DockStyle.Fill:
                    if (Config.Height.HasValue)
                        Config.Height = null;
                    if (Config.Width.HasValue)
                        Config.Width = null;
                    break;
                // None and any other dock style store both dimensions, unconditionally, even when
                // they are unchanged.
                default:
                    Config.Height = Control.Height;
                    Config.Width = Control.Width;
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void disableIfNotAlwaysEnable()
        {
            if (this.Control == null)
                return;

            // Controls whose type carries AlwaysEnabledAttribute, including an inherited one, stay
            // enabled whatever the component or its parent says; other controls are enabled only
            // when both the component and any parent are enabled.
            if (!this.Control.GetType().GetCustomAttributes(typeof (AlwaysEnabledAttribute), true).Any())
                this.Control.Enabled = Enabled && (ParentComponent != null ? ParentComponent.Enabled : true);
            else
                this.Control.Enabled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void InitializeComponentForStepLoading()
        {
            try
            {
                // The flag is set for the whole loading sequence and cleared in finally, so it
                // does not stay set if any step throws.
                this._isDisplayingOrLoading = true;
                // The order matters: the control must exist before it is initialized, and bindings
                // and the configuration item are applied to the initialized control.
                CreateControlInternal();
                InitializeControl();
                UpdateDynamicProperties();
                SetValue(ConfigurationItem);
            }
            finally
            {
                this._isDisplayingOrLoading = false;
            }
        }

        /// <summary>
        /// Create control based on configuration.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void CreateControlInternal()
        {
            Control = CreateControl();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void executeOnHideActionsIfNecessary()
        {
            // Hide actions run only for components without back piece graphics.
            if (!HasBackPieceGraphics)
                Evaluate(OnHideActions);
        }

        /// <summary>
        /// Creates the configuration item of this component, or removes the existing one when it is not needed.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ConfigurationItem CreateConfigurationItem()
        {
            // Without a name there is no key to look up or create an entry under, so nothing is
            // done.
            if (string.IsNullOrEmpty(DataBinding))
                return null;

            // Configuration entries are created or removed only while the step is edited or
            // designed.
            if (Mode != ControlMode.Write && !IsDesignMode)
                return null;

            // Entries are kept only for components that are visible or write their default; for
            // any other component an existing entry with this name is removed, and null is returned.
            bool createInternalSections = Visible || WriteDefault;
            if (!createInternalSections)
            {
                var existingItem = Configuration[DataBinding];
                if (existingItem != null)
                    Configuration.Remove(existingItem);
                return null;
            }

            // ValueMeaning and ValueType are set after creation so that an entry returned by
            // Set always carries the current values.
            var configurationItem = Configuration.Set(DataBinding, Value, ValueType);
            configurationItem.ValueMeaning = ValueMeaning;
            configurationItem.ValueType = ValueType;

            return configurationItem;
        }
    }
}
