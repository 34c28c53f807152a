using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Packaging;
using Core.Lib.Extensions;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Components
{
    public abstract partial class WizardComponent : IWizardConnectable, IWizardComponent, IDisposable
    {
        #region IWizardComponent Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Connect(IWizardContext context)
        {
            Context = context;

            m_loggerManager = context.Resolve<IDSLoggerManager>();

            if (Configuration != null)
                Configuration.LoggerManager = m_loggerManager;

            ComponentManager = context.Resolve<IComponentScope<IWizardComponent>>();
            var config = context.Resolve<IConfigurationManager>();

            Configuration = config.GetComponentConfiguration(this);
            IQFKHI5lg8 = context.Resolve<IConfigpkgTranslationService>();

            // Package and Device may already be set; they are resolved only when missing.
            if (Package == null)
                Package = context.Resolve<IPackage>();

            if (Package == null)
            {
                // A missing Package or Device is logged before throwing, so Connect fails before
                // any child is connected.
                m_loggerManager.Error(nameof(Package));
                throw new Exception(nameof(Package));
            }

            if (Device == null)
                Device = Package.Device;

            if (Device == null)
            {
                m_loggerManager.Error(nameof(Device));
                throw new Exception(nameof(Device));
            }

            var configpkgLanguageService = context.Resolve<IConfigpkgLanguageService>();
            var driveLanguageService = context.Resolve<IDriveLanguageService>();
            // The language ids are stored as int on the configuration.
            Configuration.ConfigpkgLanguageId = (int)configpkgLanguageService.CurrentLanguage.Id;
            Configuration.DriveLanguageId = (int)driveLanguageService.CurrentLanguage.Id;

            // Each child is registered with the component scope before it connects with the same
            // context.
            foreach (var childComponent in ChildComponents)
            {
                ComponentManager.RegisterComponent(childComponent);
                childComponent.Connect(context);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Disconnect()
        {
            Context = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Display()
        {
            // This flag is true only while Display runs.
            wZAKp2PZJa = true;

            CreateControl();
            RunOnDisplayActions();
            UpdateControl();

            if (ParentComponent != null)
            {
                AttachToParent();
            }

            // Called once with a null property name before any subscription, so the component
            // matches the current value even when change tracking is off.
            OnConfigurationChanged(ConfigurationItem, null);

            if (ComponentSettings.TrackConfigurationChanges)
            {
                ConfigurationItem.PropertyChanged += OnConfigurationChanged;
            }

            // IsDisplayed is set before the event handlers are attached and the control is shown.
            IsDisplayed = true;

            AttachToEvents();
            RefreshTranslatedTexts();
            ShowControl();

            wZAKp2PZJa = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Hide()
        {
            // Hide can be called more than once; later calls do nothing.
            if (IsHidden)
                return;

            IsDisplayed = false;

            // Removing a handler that was never added is a no-op, so this is harmless when
            // tracking was off.
            ConfigurationItem.PropertyChanged -= OnConfigurationChanged;

            OnBeforeHide();
            ResetDisplayState();

            // Children are hidden before the parent's control is disposed.
            ChildComponents.ForEach(x => x.Hide());

            OnAfterHide();

            if (HasControl)
            {
                DetachFromEvents();
                GetControl().Dispose();
                // Clearing the reference makes HasControl false, so the next Display builds a new
                // control.
                SetControl(null);
            }
        }

        /// <inheritdoc/>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Refresh()
        {
            ExecutePythonMethods();

            if (IsDisabledInHelmUser)
                return;

            UpdateDynamicProperties();

            if (IsDisplayed)
            {
                foreach (var childComponent in ChildComponents)
                {
                    if (childComponent.IsDisplayed)
                    {
                        childComponent.Refresh();
                    }
                }
            }

            // Pending changes are cleared only after this component and its displayed children
            // have refreshed, so each change is consumed by one pass. The early return above skips
            // this, so changes are kept while disabled in the Helm user mode.
            Configuration.PendingChanges.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ExecutePythonMethods()
        {
            RunDisplayConditions();

            RunEnableConditions();

            RunOnDisplayActions();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ExecutePythonMethodsRecursively()
        {
            // Children are updated first (depth-first), then this component.
            foreach (var childComponent in ChildComponents)
            {
                childComponent.ExecutePythonMethodsRecursively();
            }

            UpdateDynamicProperties();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RefreshTranslatedTexts()
        {
            if (GetControl() != null)
            {
                GetControl().Text = DisplayText;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RunDisplayConditions()
        {
            // When there are no display conditions, visibility is left as it is.
            if (!IsDisabledInHelmUser && System.Linq.Enumerable.Any(DisplayConditions))
            {
                SetVisible(RunConditions(DisplayConditions));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RunEnableConditions()
        {
            // When there are no enable conditions, the enabled state is left as it is.
            if (!IsDisabledInHelmUser && System.Linq.Enumerable.Any(EnableConditions))
            {
                SetEnabled(RunConditions(EnableConditions));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual ConfigurationItem SaveValueAndCheckMode()
        {
            var configItem = GetConfigurationItem();

            // The item is marked for commit with an Ok status only in PCTool mode; in other modes
            // it is returned unchanged.
            if (configItem != null && GetControlMode() == ControlMode.PCTool)
            {
                configItem.CommitOnApply = true;
                configItem.Status = ConfigurationItemStatus.Ok;
            }

            return configItem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool RunOnApplyActions()
        {
            SaveValueAndCheckMode();
            RunActions(OnApplyActions);
            // This always reports success; failures inside the actions are not reflected here.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RunOnDisplayActions() { if (!IsDisabledInHelmUser) RunActions(OnDisplayActions); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RunOnInitializeActions() { if (!IsDisabledInHelmUser) RunActions(OnInitializeActions); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void UpdateDynamicProperties()
        {
            if (IsDisabledInHelmUser)
                return;

            // A value set in the configuration overrides the component's default enabled and
            // visible state.
            SetEnabled(Configuration.enabled.Value.HasValue ? Configuration.enabled.Value.Value : Ja1KdcrrxT);
            SetVisible(Configuration.visible.Value.HasValue ? Configuration.visible.Value.Value : U8PKLZ3iUe);

            // Dynamic properties are read only from a connected device and only when some are
            // defined.
            if (Device != null && !Device.IsDisconnected && System.Linq.Enumerable.Any(dUKK5MGG6H))
            {
                PrepareDynamicProperties(Device);
                dUKK5MGG6H.Values.ForEach(UpdateDynamicProperty);
            }
        }

        #endregion IWizardComponent Members

        #region Methods (protected)

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void AttachToEvents()
        {
            if (System.Linq.Enumerable.Any(OnClickActions))
            {
                // Removing the handler before adding it keeps exactly one subscription when
                // Display runs more than once on the same control.
                GetControl().Click -= OnControlClick;
                GetControl().Click += OnControlClick;
            }

            if (IsDisabledInHelmUser)
            {
                // The same remove-then-add pattern stops the hover handlers from stacking up.
                GetControl().MouseEnter -= OnControlMouseEnter;
                GetControl().MouseLeave -= OnControlMouseLeave;
                GetControl().MouseEnter += OnControlMouseEnter;
                GetControl().MouseLeave += OnControlMouseLeave;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual System.Windows.Forms.Control CreateControlWithDefaults()
        {
            CreateControl();
            // The control takes the component's name before UpdateControl runs.
            GetControl().Name = Name;

            UpdateControl();

            return GetControl();
        }

        #endregion Methods (protected)
    }
};
