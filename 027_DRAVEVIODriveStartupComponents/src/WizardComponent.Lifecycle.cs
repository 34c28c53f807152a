/*
 * Drives a wizard component through its lifecycle. Connect resolves services from the context,
 * requires a package and an expression evaluator, passes the current languages to Config, and then
 * connects each child. Display builds and initializes the control, adds it to the parent, syncs it
 * with the configuration and shows it. Hide reverses this: it unsubscribes, hides the children and
 * disposes the control. Refresh and ExecutePythonMethodsRecursively re-evaluate conditions,
 * actions and dynamic properties down the tree. Display and Hide use the Configuration that
 * Connect assigns.
 */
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
            // Disconnect clears only this reference; the other services resolved here stay
            // assigned.
            Context = context;

            m_loggerManager = context.Resolve<IDSLoggerManager>();

            // The logger is handed to Config only when a Config already exists.
            if (Config != null)
                Config.LoggerManager = m_loggerManager;

            ComponentManager = context.Resolve<IComponentScope<IWizardComponent>>();
            var config = context.Resolve<IConfigurationManager>();

            // The configuration is looked up for this particular component instance.
            Configuration = config.GetConfiguration(this);
            configDefaultTranslationFile = context.Resolve<IConfigpkgTranslationService>();

            // Package may already be set; it is resolved only when missing.
            if (Package == null)
                Package = context.Resolve<IPackage>();

            if (Package == null)
            {
                // A missing Package or expression evaluator is logged before throwing, so Connect fails before
                // any child is connected.
                m_loggerManager.LogError(nameof(Package));
                throw new Exception(nameof(Package));
            }

            // The package's evaluator is used only when no evaluator was assigned earlier.
            if (ExpressionEvalutor == null)
                ExpressionEvalutor = Package.ExpressionEvaluator;

            if (ExpressionEvalutor == null)
            {
                m_loggerManager.LogError(nameof(ExpressionEvalutor));
                throw new Exception(nameof(ExpressionEvalutor));
            }

            var configpkgLanguageService = context.Resolve<IConfigpkgLanguageService>();
            var driveLanguageService = context.Resolve<IDriveLanguageService>();
            // The languages are handed to the config as int.
            Config.OnConfigpkgLanguageChanged((int)configpkgLanguageService.GetCurrentWorkingConfigpkgLanguage().ConfigpkgLanguageEnum);
            Config.OnDriveLanguageChanged((int)driveLanguageService.GetDriveDefaultLanguage().DriveLanguageEnum);

            // Each child is registered with the component scope before its own Connect runs.
            // Connection therefore recurses through the whole tree with the same context.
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
            // Stays true across control creation, actions, event attachment and Show, and is reset
            // only on the last line.
            _isDisplayingOrLoading = true;

            // The control exists before the on-display actions run, and it is initialized before
            // the parent adds it.
            CreateControlInternal();
            RunOnDisplayActions();
            InitializeControl();

            if (ParentComponent != null)
            {
                ParentComponent.AddControl(this);
            }

            // Called once before any subscription, so the component matches the current value
            // even when change tracking is off.
            DRAVEVIO.WizardEngine.Api.Steps.Extensions.UpdateValue(this, Configuration, Control);

            // Hide removes this handler unconditionally. Removing a handler that was never added
            // has no effect.
            if (_trackWizardStepVariableReferences)
            {
                Configuration.ConfigurationChanged += OnConfigurationChanged;
            }

            // Hide checks this flag, so it is set before events are attached and the control is
            // shown.
            IsDisplayed = true;

            AttachToEvents();
            RefreshTranslatedTexts();
            Control.Show();

            _isDisplayingOrLoading = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Hide()
        {
            // Hide on a component that is not displayed returns without touching its children or
            // control, so a second Hide does nothing.
            if (!IsDisplayed)
                return;

            IsDisplayed = false;

            Configuration.ConfigurationChanged -= OnConfigurationChanged;

            executeOnHideActionsIfNecessary();
            removeComponentTypeDescriptionProvider();

            // Children are hidden before this component's control is detached and disposed.
            ChildComponents.ForEach(x => x.Hide());

            if (IsControlCreated)
            {
                DetachFromEvents();
                Control.Dispose();
                // Clearing the reference makes IsControlCreated false, so the next Display builds
                // a new control.
                Control = null;
            }
        }

        /// <inheritdoc/>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Refresh()
        {
            // Runs even while read-only. Each condition and action runner returns early in that
            // case, though.
            ExecutePythonMethods();

            if (_isReadOnly)
                return;

            UpdateDynamicProperties();

            if (IsDisplayed)
            {
                // Only children that are displayed are refreshed, and only while this component is
                // displayed. Hidden subtrees are not updated here.
                foreach (var childComponent in ChildComponents)
                {
                    if (childComponent.IsDisplayed)
                    {
                        childComponent.Refresh();
                    }
                }
            }

            // The config's refresh callback runs only after this component and its displayed
            // children have refreshed. The early return above skips it while read-only.
            Config.OnRefresh?.Invoke();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ExecutePythonMethods()
        {
            // Conditions run before the on-display actions, so the actions see the new Visible and
            // Enabled values.
            RunDisplayConditions();

            RunEnableConditions();

            RunOnDisplayActions();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ExecutePythonMethodsRecursively()
        {
            // Post-order traversal: for parent, child and grandchild, the grandchild is evaluated
            // first, then the child, then the parent.
            foreach (var childComponent in ChildComponents)
            {
                childComponent.ExecutePythonMethodsRecursively();
            }

            ExecutePythonMethods();
            UpdateDynamicProperties();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RefreshTranslatedTexts()
        {
            if (Control != null)
            {
                // Without a created control, the translated name is not applied until Display
                // calls this again.
                Control.Text = TranslatedDisplayName;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RunDisplayConditions()
        {
            // Visible is assigned only when at least one condition exists. With none, the current
            // value is kept.
            if (!_isReadOnly && System.Linq.Enumerable.Any(DisplayConditions))
            {
                Visible = RunConditions(DisplayConditions);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RunEnableConditions()
        {
            // As with display conditions, Enabled stays unchanged when no enable conditions exist.
            if (!_isReadOnly && System.Linq.Enumerable.Any(EnableConditions))
            {
                Enabled = RunConditions(EnableConditions);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual ConfigurationItem SaveValueAndCheckMode()
        {
            var configItem = ConfigurationItem;

            // The item is marked as still to be downloaded only in Write mode; in other modes it
            // is returned unchanged.
            if (configItem != null && Mode == ControlMode.Write)
            {
                configItem.Downloaded = false;
                configItem.Status = ConfigurationItemStatus.NotDownloaded;
            }

            return configItem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool RunOnApplyActions()
        {
            // The item is marked before the apply actions are evaluated. The method returns true
            // whatever the evaluation does.
            SaveValueAndCheckMode();
            Evaluate(OnApplyActions);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RunOnDisplayActions() { if (!_isReadOnly) Evaluate(OnDisplayActions); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RunOnInitializeActions() { if (!_isReadOnly) Evaluate(OnInitializeActions); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void UpdateDynamicProperties()
        {
            if (_isReadOnly)
                return;

            // Values set in Config take precedence over the stored fields. For example, when
            // Config.enabled holds no value and _enabled is true, Enabled becomes true. When
            // Config.enabled holds false, Enabled becomes false whatever _enabled is.
            Enabled = Config.enabled.Value.HasValue ? Config.enabled.Value.Value : _enabled;
            Visible = Config.visible.Value.HasValue ? Config.visible.Value.Value : _visible;

            // Dynamic properties are evaluated only with a live evaluator and only when some are
            // defined.
            if (ExpressionEvalutor != null && !ExpressionEvalutor.IsDisposed && System.Linq.Enumerable.Any(_dynamicProperties))
            {
                // The evaluator is prepared once, and then every dynamic property is updated with
                // it.
                PrepareEvaluation(ExpressionEvalutor);
                _dynamicProperties.Values.ForEach(UpdateDynamicProperty);
            }
        }

        #endregion IWizardComponent Members

        #region Methods (protected)

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void AttachToEvents()
        {
            // Removing the handler before adding it keeps exactly one Click handler even when
            // AttachToEvents runs again on the same control.
            if (System.Linq.Enumerable.Any(OnClickActions))
            {
                Control.Click -= OnClicked;
                Control.Click += OnClicked;
            }

            // The cursor handlers are attached only for read-only components, with the same
            // remove-then-add pattern.
            if (_isReadOnly)
            {
                Control.MouseEnter -= OnControlMouseEnter;
                Control.MouseLeave -= OnControlMouseLeave;
                Control.MouseEnter += OnControlMouseEnter;
                Control.MouseLeave += OnControlMouseLeave;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual System.Windows.Forms.Control CreateControlWithDefaults()
        {
            // Unlike Display, this runs no on-display actions, adds nothing to a parent,
            // subscribes to no events and does not show the control.
            CreateControlInternal();
            // The control takes the component's name before InitializeControl runs.
            Control.Name = Identyfier;

            InitializeControl();

            return Control;
        }

        /// <summary>
        /// A read-only component shows the not-allowed cursor while the mouse is over it.
        /// </summary>
        private void OnControlMouseEnter(object sender, EventArgs e) => Control.Cursor = Cursors.No;

        /// <summary>
        /// Restores the default cursor when the mouse leaves a read-only control.
        /// </summary>
        private void OnControlMouseLeave(object sender, EventArgs e) => Control.Cursor = Cursors.Default;

        #endregion Methods (protected)
    }
};
