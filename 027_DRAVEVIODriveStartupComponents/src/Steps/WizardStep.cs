/*
 * Implements an abstract wizard step that owns configurable components and a collection of
 * sub-steps, validates them and tracks a completion State. Connect subscribes to configuration
 * changes and takes the message logger and UI service from the context. Display, Initialize,
 * Apply, Save and Cancel then drive the step's lifecycle. Apply and Save both go through OnApply,
 * which runs on-apply actions, logs unfilled components, may raise StepApplied, pushes component
 * values into the configuration and recomputes State through the completion strategy. Sub-step
 * state changes bubble up through OnSubstepStateChanged, and Dispose clears every event field,
 * disposes sub-steps and drops the injected strategies and services.
 */
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.WizardEngine.Steps.Configs;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Steps;
using Core.Lib.Extensions;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Components.Steps
{
    /// <summary>
    /// Base for concrete steps: components are reached through ComponentManager and child steps
    /// through SubSteps, and each lifecycle event has a backing field that the raising methods
    /// below invoke directly.
    /// </summary>
    [ComponentConfigurator(typeof(WizardStepConfigurator<WizardStep>))]
    public abstract class WizardStep : WizardComponent, IWizardStep
    {
        /// <summary>
        /// Backing flags for CanApply and CanCancel; their setters raise the matching event only
        /// when the stored value actually differs.
        /// </summary>
        private bool m_canApply;
        private bool m_canCancel;
        /// <summary>
        /// Set-once strategy that decides whether a writable component counts as not filled;
        /// IsStepFilled and LogNotFilledComponents both depend on it being assigned.
        /// </summary>
        private IComponentCompletitionCheckStrategy m_componentCompletitionCheckStrategy;
        private IConfigurationChangedHandlerStrategy m_configurationChangedHandler;
        /// <summary>
        /// True only while Initialize is running; IsInitializing also reports true while any
        /// ancestor step is initializing.
        /// </summary>
        private bool m_isInitializing;
        private IStepMessageLogger m_messageLogger;
        /// <summary>
        /// Null means IsReadOnly is computed from the components each time; once the setter stores
        /// a value, that value is returned instead, unless the step is destroyed.
        /// </summary>
        private bool? m_isReadOnly;
        private WizardStepState m_state;
        private WizardStepCollection m_subSteps;
        /// <summary>
        /// These handler fields start as empty delegates so the raising methods can call them
        /// without a null check; m_onStateChanged and m_stepApplied start as null and are raised
        /// through Raise instead.
        /// </summary>
        private EventHandler m_onCanApplyChanged = delegate { };
        private EventHandler m_onCanCancelChanged = delegate { };
        private EventHandler m_onDisplay = delegate { };
        private EventHandler m_onInitialize = delegate { };
        private Action<IExpressionEvaluator> m_onPrepareEvaluation = delegate { };
        private EventHandler m_onStateChanged;
        private EventHandler<StepAppliedEventArgs> m_stepApplied;
        private IWizardStepCompletitionCheckStrategy m_stepCompletitionCheckStrategy;
        private IUIService m_uiService;
        /// <summary>
        /// Backs the Value override as a plain field, so reading or writing Value here never goes
        /// through the base implementation.
        /// </summary>
        private string value;

        protected WizardStep()
        {
            // The step owns its sub-steps' collection; adding one hooks the sub-step to this step.
            this.m_subSteps = new WizardStepCollection(this);
        }

        public virtual event EventHandler CanApplyChanged
        {
            add
            {
                // Lock-free subscribe: combine the handler with the current delegate and publish
                // the result only if no other thread replaced the field meanwhile; on a race
                // CompareExchange returns the newer delegate and the loop retries with it.
                EventHandler handler, temp, comparand;
                handler = m_onCanApplyChanged;
                do
                {
                    temp = handler;
                    comparand = temp + value;
                    handler = Interlocked.CompareExchange(ref m_onCanApplyChanged, comparand, temp);
                } while (handler != temp);
            }
            remove
            {
                // Same compare-and-swap loop as add; subtracting a handler that is not subscribed
                // leaves the invocation list unchanged.
                EventHandler handler, temp, comparand;
                handler = m_onCanApplyChanged;
                do
                {
                    temp = handler;
                    comparand = temp - value;
                    handler = Interlocked.CompareExchange(ref m_onCanApplyChanged, comparand, temp);
                } while (handler != temp);
            }
        }
        /// <summary>
        /// Uses the same retry loop as CanApplyChanged, against its own backing field.
        /// </summary>
        public virtual event EventHandler CanCancelChanged
        {
            add
            {
                EventHandler handler, temp, comparand;
                handler = m_onCanCancelChanged;
                do
                {
                    temp = handler;
                    comparand = temp + value;
                    handler = Interlocked.CompareExchange(ref m_onCanCancelChanged, comparand, temp);
                } while (handler != temp);
            }
            remove
            {
                EventHandler handler, temp, comparand;
                handler = m_onCanCancelChanged;
                do
                {
                    temp = handler;
                    comparand = temp - value;
                    handler = Interlocked.CompareExchange(ref m_onCanCancelChanged, comparand, temp);
                } while (handler != temp);
            }
        }
        public virtual event EventHandler OnDisplay
        {
            add
            {
                EventHandler handler, temp, comparand;
                handler = m_onDisplay;
                do
                {
                    temp = handler;
                    comparand = temp + value;
                    handler = Interlocked.CompareExchange(ref m_onDisplay, comparand, temp);
                } while (handler != temp);
            }
            remove
            {
                EventHandler handler, temp, comparand;
                handler = m_onDisplay;
                do
                {
                    temp = handler;
                    comparand = temp - value;
                    handler = Interlocked.CompareExchange(ref m_onDisplay, comparand, temp);
                } while (handler != temp);
            }
        }
        public virtual event EventHandler OnInitialize
        {
            add
            {
                EventHandler handler, temp, comparand;
                handler = m_onInitialize;
                do
                {
                    temp = handler;
                    comparand = temp + value;
                    handler = Interlocked.CompareExchange(ref m_onInitialize, comparand, temp);
                } while (handler != temp);
            }
            remove
            {
                EventHandler handler, temp, comparand;
                handler = m_onInitialize;
                do
                {
                    temp = handler;
                    comparand = temp - value;
                    handler = Interlocked.CompareExchange(ref m_onInitialize, comparand, temp);
                } while (handler != temp);
            }
        }
        public virtual event Action<IExpressionEvaluator> OnPrepareEvaluation
        {
            add
            {
                Action<IExpressionEvaluator> handler, temp, comparand;
                handler = m_onPrepareEvaluation;
                do
                {
                    temp = handler;
                    comparand = temp + value;
                    handler = Interlocked.CompareExchange(ref m_onPrepareEvaluation, comparand, temp);
                } while (handler != temp);
            }
            remove
            {
                Action<IExpressionEvaluator> handler, temp, comparand;
                handler = m_onPrepareEvaluation;
                do
                {
                    temp = handler;
                    comparand = temp - value;
                    handler = Interlocked.CompareExchange(ref m_onPrepareEvaluation, comparand, temp);
                } while (handler != temp);
            }
        }
        public virtual event EventHandler StateChanged
        {
            add
            {
                EventHandler handler, temp, comparand;
                handler = m_onStateChanged;
                do
                {
                    temp = handler;
                    comparand = temp + value;
                    handler = Interlocked.CompareExchange(ref m_onStateChanged, comparand, temp);
                } while (handler != temp);
            }
            remove
            {
                EventHandler handler, temp, comparand;
                handler = m_onStateChanged;
                do
                {
                    temp = handler;
                    comparand = temp - value;
                    handler = Interlocked.CompareExchange(ref m_onStateChanged, comparand, temp);
                } while (handler != temp);
            }
        }
        public virtual event EventHandler<StepAppliedEventArgs> StepApplied
        {
            add
            {
                EventHandler<StepAppliedEventArgs> handler, temp, comparand;
                handler = m_stepApplied;
                do
                {
                    temp = handler;
                    // Delegate.Combine and Delegate.Remove do what + and - do for the other
                    // events; the cast is needed because they return the base Delegate type.
                    comparand = (EventHandler<StepAppliedEventArgs>)Delegate.Combine(temp, value);
                    handler = Interlocked.CompareExchange(ref m_stepApplied, comparand, temp);
                } while (handler != temp);
            }
            remove
            {
                EventHandler<StepAppliedEventArgs> handler, temp, comparand;
                handler = m_stepApplied;
                do
                {
                    temp = handler;
                    comparand = (EventHandler<StepAppliedEventArgs>)Delegate.Remove(temp, value);
                    handler = Interlocked.CompareExchange(ref m_stepApplied, comparand, temp);
                } while (handler != temp);
            }
        }

        public virtual bool CanApply
        {
            get { return m_canApply; }
            // Raising only on a real change means setting the same value repeatedly notifies
            // listeners once at most.
            protected set
            {
                if (m_canApply != value)
                {
                    m_canApply = value;
                    OnCanApplyChanged(EventArgs.Empty);
                }
            }
        }
        public virtual bool CanCancel
        {
            get { return m_canCancel; }
            protected set
            {
                if (m_canCancel != value)
                {
                    m_canCancel = value;
                    OnCanCancelChanged(EventArgs.Empty);
                }
            }
        }
        [Browsable(false)]
        public virtual IEnumerable<IWizardStep> Children { get { return SubSteps; } }
        public virtual IComponentCompletitionCheckStrategy ComponentCompletitionCheckStrategy
        {
            private get { return this.m_componentCompletitionCheckStrategy; }
            // Set-once: null throws ArgumentNullException and a second assignment throws
            // InvalidOperationException, so the strategy cannot be swapped after injection.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                else if (this.m_componentCompletitionCheckStrategy == null)
                {
                    this.m_componentCompletitionCheckStrategy = value;
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }
        public virtual IStepConfig Config
        {
            // Falls back to StepConfig.EmptyConfig when the base config is missing or not an
            // IStepConfig, instead of returning null.
            get { return base.Config as IStepConfig ?? StepConfig.EmptyConfig; }
        }
        [Browsable(false)]
        public virtual IEnumerable<IWizardComponent> ConfigurableComponents { get { return this.ComponentManager; } }
        public virtual IConfigurationChangedHandlerStrategy ConfigurationChangedHandler
        {
            private get { return this.m_configurationChangedHandler; }
            // Same set-once rule as ComponentCompletitionCheckStrategy.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                else if (this.m_configurationChangedHandler == null)
                {
                    this.m_configurationChangedHandler = value;
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }
        public virtual bool IsGeneral { get => Config.IsGeneral; set => Config.IsGeneral = value; }
        /// <summary>
        /// Recurses through ParentStep, so a nested sub-step reports initializing while any step
        /// above it is inside Initialize.
        /// </summary>
        public virtual bool IsInitializing { get { return this.m_isInitializing || ParentStep != null && ParentStep.IsInitializing; } }
        public virtual bool IsReadOnly
        {
            get
            {
                // A destroyed step is read-only whatever value was set.
                if (base.IsDestroyed)
                {
                    return true;
                }

                if (this.m_isReadOnly.HasValue == false)
                {
                    // Without an override the step is writable when it has any on-apply action or
                    // any configurable component writing to the project; with neither, IsReadOnly
                    // is true.
                    bool designerEditableComponent = this.OnApplyActions.Any();

                    return !(this.ConfigurableComponents.Any(c => c.IsWritingToProject()) || designerEditableComponent);
                }

                return this.m_isReadOnly.Value;
            }
            set
            {
                this.m_isReadOnly = value;
            }
        }
        /// <summary>
        /// Requires Config to be a StepConfig; the cast throws InvalidCastException for any other
        /// IStepConfig.
        /// </summary>
        public virtual string ManualFileName { get => ((StepConfig)Config).ManualFileName; }
        public virtual int ManualPage { get => ((StepConfig)Config).ManualPage; }
   
        public virtual IStepMessageLogger MessageLogger
        {
            get
            {
                if (m_messageLogger == null)
                    return null;
                // Each read rebinds the logger's Owner to this step when the logger supports it,
                // so if one logger instance serves several steps, Owner follows the step that read
                // it most recently.
                var injectableloger = m_messageLogger as IStepMessageLoggerOwner;
                if (injectableloger != null)
                    injectableloger.Owner = this;
                return m_messageLogger;
            }
            // Assigning does not set Owner; that happens on the next read.
            set { m_messageLogger = value; }
        }

        /// <summary>
        /// Conditions on navigating between steps
        /// </summary>
        [System.ComponentModel.Category("Conditions and Actions")]
        public virtual List<ICondition> OnNavigatingConditions => ((StepConfig)Config).OnNavigatingConditions;


        public virtual int Order
        {
            get => Config.Order;

            set => ((IStepConfig)Config).Order = value;
        }

        [Browsable(false)]
        public virtual IWizardStep Parent { get { return ParentStep as IWizardStep; } }
        [Browsable(false)]
        public virtual WizardStepState State
        {
            get { return this.m_state; }
            set
            {
                if (this.m_state == value)
                    return;

                this.m_state = value;
                this.OnStateChanged(EventArgs.Empty);
            }
        }
        public virtual IWizardStepCompletitionCheckStrategy StepCompletitionCheckStrategy
        {
            get { return this.m_stepCompletitionCheckStrategy; }
            set { this.m_stepCompletitionCheckStrategy = value; }
        }
        [Browsable(false)]
        public virtual Collection<IWizardStep> SubSteps { get { return this.m_subSteps; } }
        public override string TranslatedDisplayName
        {
            get
            {
                var translatedDisplayName = base.TranslatedDisplayName;

                if (!translatedDisplayName.IsFormattable() || this.Configuration == null)
                    return translatedDisplayName;

                // For a formattable name the placeholder gets the 1-based position taken from the
                // configuration identifier; position 0 turns "Axis {0}" into "Axis 1", and a
                // negative position fills it with an empty string.
                var position = ConfigurationHelper.GetPositionFromIdentyfier(this.Configuration.Identyfier);

                return position < 0 ? string.Format(translatedDisplayName, string.Empty) : string.Format(translatedDisplayName, (position + 1));
            }
            set { base.TranslatedDisplayName = value; }
        }


        public virtual string TranslatedManualFileName { get => ((StepConfig)Config).TranslatedManualFileName; }
        public virtual int TranslatedManualPage { get => ((StepConfig)Config).TranslatedManualPage; }

        [Browsable(false)]
        public virtual IUIService UIService
        {
            get { return this.m_uiService; }
            set { this.m_uiService = value; }
        }

        public override string Value
        {
            get => value;

            set
            {
                this.value = value;
            }
        }

        /// <summary>
        /// Only data-bound components with a configuration item are checked for completeness.
        /// </summary>
        protected virtual IEnumerable<IWizardComponent> WriteableComponents { get { return this.ConfigurableComponents.Where(c => c.IsDataBound && c.ConfigurationItem != null); } }

        #region Methods
        private bool AreSubstepsValid()
        {
            // Hidden and read-only sub-steps are ignored; when none is visible and writable, All
            // returns true.
            return this.m_subSteps.Where(substep => substep.Visible && !substep.IsReadOnly).All(substep => substep.State == WizardStepState.Completed);
        }
        /// <summary>
        /// Old messages are cleared before validating so the resulting State reflects only this
        /// run; unlike Save, this path may raise StepApplied.
        /// </summary>
        public virtual void Apply()
        {
            this.MessageLogger.Clear();
            OnApply(new ApplyEventArgs(true, string.Empty), true);
            this.CanCancel = false;
        }
        public virtual void Cancel()
        {
            // Each component gets UpdateValue with the step's configuration and null before the
            // OnCancel hook runs.
            foreach (var target in this.ConfigurableComponents)
            {
                target.UpdateValue(this.Configuration, null);
            }

            this.OnCancel();
            this.CanCancel = false;
        }
        public override void Connect(IWizardContext context)
        {
            base.Connect(context);
            // Removing the handler first keeps a repeated Connect from attaching it twice.
            this.Configuration.ConfigurationChanged -= this.OnConfigurationChanged;
            this.Configuration.ConfigurationChanged += this.OnConfigurationChanged;
            // Both services come from the context and replace any value set earlier.
            this.m_messageLogger = this.Context.Resolve<IStepMessageLogger>();
            this.UIService = this.Context.Resolve<IUIService>();
        }
        public override void Display()
        {
            // Display handlers run first, then the evaluator is scoped to this step before
            // base.Display; tab order then starts at 1.
            this.m_onDisplay(this, EventArgs.Empty);
            this.CanCancel = false;
            this.PrepareEvaluationScope();
            base.Display();

            this.SetTabOrder(1);
        }
        public override void Dispose()
        {
            // Nulling every event field releases all subscribers before the children are torn
            // down.
            this.m_onCanApplyChanged = null;
            this.m_onCanCancelChanged = null;
            this.m_onDisplay = null;
            this.m_onInitialize = null;
            this.m_onPrepareEvaluation = null;
            this.m_onStateChanged = null;
            this.m_stepApplied = null;

            // Each sub-step is disposed before the collection that holds it.
            if (this.m_subSteps != null)
            {
                foreach (var step in this.m_subSteps)
                    step.Dispose();

                this.m_subSteps.Dispose();
            }

            this.m_subSteps = null;
            this.ParentStep = null;

            // Detaching here stops the configuration from holding a reference to this step through
            // its event.
            if (this.Configuration != null)
                this.Configuration.ConfigurationChanged -= this.OnConfigurationChanged;

            base.Dispose();

            if (this.m_componentCompletitionCheckStrategy != null)
                this.m_componentCompletitionCheckStrategy = null;

            if (this.m_configurationChangedHandler != null)
                this.m_configurationChangedHandler = null;

            if (m_messageLogger != null)
                m_messageLogger = null;

            // The UI service is cast to IDisposable, so it must implement that interface or the
            // cast throws.
            if (this.UIService != null)
                ((IDisposable)this.UIService).Dispose();

            this.UIService = null;
        }
        public override void FillDriveLanguageTranslations(DRAVEVIO.WizardEngine.Api.IDriveLanguageTranslationsProvider driveLanguageTranslationsProvider)
        {
            base.FillDriveLanguageTranslations(driveLanguageTranslationsProvider);

            foreach (var step in this.SubSteps)
                step.FillDriveLanguageTranslations(driveLanguageTranslationsProvider);
        }
        /// <summary>
        /// Refreshes all components against the current control, then recomputes State as if the
        /// apply actions had succeeded.
        /// </summary>
        public virtual void ForceRefreshState()
        {
            this.RefreshAll(true, this.Control);
            this.UpdateStepStatus(this.GetWizardStepState(true));
        }
        public override void Hide()
        {
            // The control is disposed right after hiding, so a hidden step keeps no control.
            base.Hide();
            DestroyControl();
        }
        public virtual void HideIfGeneral()
        {
            if (((StepConfig)Config).IsGeneral)
                HideOnTree();
        }
        /// <summary>
        /// Besides hiding the step now, stores a dynamic visible value of false in the config so
        /// the hidden state is kept in the configuration too.
        /// </summary>
        public virtual void HideOnTree()
        {
            Visible = false;
            DynamicProperty<bool?> d = new DynamicProperty<bool?>() { ValueAsObject = false };
            Config.visible = d;
        }
        /// <summary>
        /// m_isInitializing stays true through the Initialize handlers and the enable and display
        /// conditions; the logger is then cleared, so messages produced during those conditions are
        /// discarded.
        /// </summary>
        public virtual void Initialize()
        {
            this.m_isInitializing = true;

            this.m_onInitialize(this, EventArgs.Empty);

            RunEnableConditions();
            RunDisplayConditions();

            if (this.MessageLogger != null)
                this.MessageLogger.Clear();

            this.m_isInitializing = false;
        }
        public virtual bool IsDesignerEditable()
        {
            return false;
        }


        
        public override void OnConfigpkgLanguageChanged(int configpkgLanguageEnum)
        {
            base.OnConfigpkgLanguageChanged(configpkgLanguageEnum);
            // Language changes are forwarded to each sub-step after this step has handled them.
            this.SubSteps.ForEach(q => q.OnConfigpkgLanguageChanged(configpkgLanguageEnum));
        }

        public override void OnDriveLanguageChanged(int driveLanguageEnum)
        {
            base.OnDriveLanguageChanged(driveLanguageEnum);
            this.SubSteps.ForEach(q => q.OnDriveLanguageChanged(driveLanguageEnum));
        }
        /// <summary>
        /// Subscribing to StateChanged lets this step recompute its own State whenever a child's
        /// State changes.
        /// </summary>
        public virtual void OnSubStepAdded(IWizardStep substep)
        {
            substep.StateChanged += new EventHandler(OnSubstepStateChanged);
            substep.ParentStep = this;
        }

        public virtual void OnSubStepRemoved(IWizardStep item)
        {
            item.ParentStep = null;
        }
        /// <summary>
        /// Skips all work when the evaluator is missing, disposed or already scoped to this step's
        /// ComponentManager, so OnPrepareEvaluation handlers run only when the scope actually
        /// switches.
        /// </summary>
        public override void PrepareEvaluation(IExpressionEvaluator evaluator)
        {
            if (evaluator == null || evaluator.IsDisposed)
                return;

            if (evaluator.ComponentScopePyApi != null && evaluator.ComponentScopePyApi.GetCurrentComponentScope() == this.ComponentManager)
                return;

            evaluator.SetScope(this.ComponentManager);

            // Copying to a local means the null check and the call use the same delegate even if
            // the field is replaced concurrently.
            var prepareEvaluation = this.m_onPrepareEvaluation;

            if (prepareEvaluation != null)
                prepareEvaluation(evaluator);
        }
        /// <summary>
        /// Steps in None or Error are left as they are; any other state is recomputed.
        /// </summary>
        public virtual void RefreshState()
        {
            if (this.State == WizardStepState.None || this.State == WizardStepState.Error)
                return;

            ForceRefreshState();
        }
        public virtual void Reset()
        {
            // Only components in Write mode get their translated default value; the OnReset hook
            // runs afterwards.
            foreach (var component in this.ConfigurableComponents.Where(c => c.Mode == ControlMode.Write))
            {
                component.Value = component.TranslatedDefaultValue;
            }

            OnReset();
        }
        public virtual void RunInitializeScript()
        {
            this.PrepareEvaluationScope();
            base.RunOnInitializeActions();
        }
        /// <summary>
        /// Components are grouped by DataBinding so one bound value is written by a single
        /// component; ToList takes a snapshot before grouping.
        /// </summary>
        public override bool RunOnApplyActions()
        {
            var success = true;

            foreach (var componentGroup in this.ConfigurableComponents.ToList().GroupBy(c => c.DataBinding))
            {
                if (!string.IsNullOrEmpty(componentGroup.Key))
                {
                    // Within a named group only created, visible, write-mode components count. Two
                    // or more, for example A and B both shown, log RequiredFieldEmpty with "A,B"
                    // and skip the group; exactly one runs its actions; none means the group's
                    // first component runs instead.
                    var remainingComponents = componentGroup.Where(c => c.IsControlCreated && c.Control.Visible && c.Mode == ControlMode.Write);
                    var count = remainingComponents.Count();

                    if (count > 1)
                    {
                        string fieldsString = String.Join(",", remainingComponents.Select(c => c.TranslatedDisplayName).ToArray());

                        MessageLogger.AddError(string.Format(ResourcesLib.ExceptionText.RequiredFieldEmpty, fieldsString, componentGroup.Key));
                        success = false;

                        continue;
                    }
                    else if (count == 1)
                    {
                        success &= remainingComponents.First().RunOnApplyActions();
                    }
                    else
                    {
                        success &= componentGroup.First().RunOnApplyActions();
                    }
                }
                else
                {
                    // Components with an empty binding all run their own actions.
                    componentGroup.ForEach(c => success &= c.RunOnApplyActions());
                }
            }

            // base.RunOnApplyActions is evaluated first, so the step's own actions run even when a
            // component group failed.
            return base.RunOnApplyActions() && success;
        }
        public virtual bool RunOnNavigatingConditions()
        {
            // Design mode, or a step without navigating conditions, always allows navigation.
            return IsDesignMode || !this.OnNavigatingConditions.Any() || base.RunConditions(this.OnNavigatingConditions);
        }
        /// <summary>
        /// Same as Apply except that StepApplied is never raised.
        /// </summary>
        public virtual void Save()
        {
            this.MessageLogger.Clear();
            this.OnApply(new ApplyEventArgs(true, string.Empty), false);
            this.CanCancel = false;
        }

        public override string ToString()
        {
            return this.TranslatedDisplayName;
        }
        #endregion
        #region Protected Methods
        protected internal override void OnChildComponentAdded(IWizardComponent component)
        {
            // Every added child component is tagged with this step as ParentStep before the base
            // registers it.
            component.ParentStep = this;
            base.OnChildComponentAdded(component);
        }

        protected override IComponentConfig CreateConfig()
        {
            return new StepConfig();
        }

        protected virtual void DestroyControl()
        {
            if (this.IsControlCreated)
                this.Control.Dispose();
        }
        protected virtual IWizardComponent GetComponent(string id)
        {
            IWizardComponent component = this.ComponentManager.GetComponent(id);

            // A null lookup result becomes an exception naming this step and the id, so callers
            // never receive null.
            if (component == null)
                throw new Exception(string.Format(ResourcesLib.ExceptionText.NullRefferense,
                                                  this, id));

            return component;
        }
        protected virtual T GetComponent<T>(string id) where T : WizardComponent
        {
            T component = this.GetComponent(id) as T;

            // A component that exists but is not a T also throws, as InvalidCastException.
            if (component == null)
                throw new InvalidCastException(string.Format(ResourcesLib.ExceptionText.CastError,
                                               id, typeof(T)));

            return component;
        }

        /// <summary>
        /// Order matters: actions run first, then unfilled components are logged as warnings, then
        /// StepApplied fires only if sendEvent is set, nothing logged an error and the actions
        /// succeeded.
        /// </summary>
        protected virtual void OnApply(ApplyEventArgs e, bool sendEvent = true)
        {
            m_loggerManager.DebugLog("OnApply of {0}", this.Identyfier);

            var applied = this.RunOnApplyActions();

            this.LogNotFilledComponents();

            if (sendEvent && !this.MessageLogger.ContainsErrors && applied)
            {
                m_loggerManager.DebugLog("OnApply Valid of {0}", this.Identyfier);

                this.m_stepApplied.Raise(this, new StepAppliedEventArgs() { Items = this.Configuration });
            }

            // Component values are pushed into the configuration after the event, and State is
            // computed last from the action result.
            this.ConfigurableComponents.ForEach(component => component.UpdateValue(this.Configuration, null));

            var state = this.GetWizardStepState(applied);
            this.UpdateStepStatus(state);

            // Success is true only when the recomputed State is Completed, not merely when the
            // actions passed.
            e.Success = this.State == WizardStepState.Completed;
        }
        protected virtual void OnCanApplyChanged(EventArgs e)
        {
            // Invoked directly, so the field must still hold at least the empty delegate it starts
            // with.
            this.m_onCanApplyChanged(this, e);
        }
        protected virtual void OnCanCancelChanged(EventArgs e)
        {
            this.m_onCanCancelChanged(this, e);
        }
        protected virtual void OnCancel() { }
        protected override void OnEnabledChanged(EventArgs e)
        {
            // Sub-steps take this step's Enabled value before the base notifies listeners.
            this.SubSteps.ForEach(c => c.Enabled = this.Enabled);
            base.OnEnabledChanged(e);
        }
        protected virtual void OnReset() { }

        protected virtual void OnStateChanged(EventArgs e)
        {
            this.m_onStateChanged.Raise(this, e);
        }
        protected virtual void OnSubstepStateChanged(object sender, EventArgs e)
        {
            // Child changes are ignored while this step is hidden.
            if (!this.Visible)
                return;

            var finishedSubstepCounter = 0;
            var invalidSubstepsCounter = 0;
            var warningSubstepsCounter = 0;
            var substepsCounter = 0;

            // Counts only visible, writable sub-steps; their states drive this step's State.
            foreach (var substep in this.SubSteps.Where(substep => substep.Visible && !substep.IsReadOnly))
            {
                if (substep.State == WizardStepState.Completed)
                    finishedSubstepCounter++;

                if (substep.State == WizardStepState.Error)
                    invalidSubstepsCounter++;

                if (substep.State == WizardStepState.Uncompleted)
                    warningSubstepsCounter++;

                substepsCounter++;
            }

            // Completed wins when all counted sub-steps are completed, including when none are
            // counted; then Error if any failed, then Uncompleted if any is uncompleted or at
            // least one completed, else None. For 1 Completed and 2 None, 1 is not 3, no errors or
            // warnings, one finished gives Uncompleted.
            if (finishedSubstepCounter == substepsCounter)
            {
                this.State = WizardStepState.Completed;
                return;
            }

            if (invalidSubstepsCounter > 0)
            {
                this.State = WizardStepState.Error;
                return;
            }

            if (warningSubstepsCounter > 0)
            {
                this.State = WizardStepState.Uncompleted;
                return;
            }

            if (finishedSubstepCounter > 0)
            {
                this.State = WizardStepState.Uncompleted;
                return;
            }

            this.State = WizardStepState.None;
        }

        /// <summary>
        /// Value Change Handler, Value Change 뒷 단 메서드 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);

            // Only a displayed step marks itself changed; a change without ValueChangeEventArgs is
            // treated as a real change.
            if (!IsDisplayed)
                return;

            var valueChangeEventArgs = e as ValueChangeEventArgs;
            if (valueChangeEventArgs == null || valueChangeEventArgs.Changed)
            {
                this.CanCancel = true;
                this.CanApply = true;
            }
        }
        protected override void OnVisibleChanged(EventArgs e)
        {
            this.m_loggerManager?.DebugLog("Id - {0}  Visible changed", this.Identyfier);
            // Sub-steps follow this step's visibility, and StateChanged is raised even though
            // State is not modified here, so listeners can re-evaluate.
            this.SubSteps.ForEach(step => step.Visible = this.Visible);
            base.OnVisibleChanged(e);
            this.OnStateChanged(e);
        }
        protected virtual void UpdateStepStatus(WizardStepState state)
        {
            this.State = state;
        }
        protected virtual void UpdateStepStatus(bool result)
        {
            // Priority: logged errors give Error, a failed result or an unfinished visible
            // sub-step gives Uncompleted, and only otherwise Completed.
            if (this.MessageLogger.ContainsErrors)
            {
                this.State = WizardStepState.Error;
                return;
            }

            if (!result)
            {
                this.State = WizardStepState.Uncompleted;
                return;
            }

            if (!AreSubstepsValid())
            {
                this.State = WizardStepState.Uncompleted;
                return;
            }

            this.State = WizardStepState.Completed;
        }
        #endregion

        #region Private Methods
        private bool IsStepFilled()
        {
            var isFilled = true;

            // Every writable component is checked without stopping early; the result is false if
            // any one is reported not filled.
            foreach (var component in this.WriteableComponents)
            {
                if (this.ComponentCompletitionCheckStrategy.CheckComponentIsNotFilled(component, this))
                {
                    isFilled = false;
                }
            }

            return isFilled;
        }

        private void LogNotFilledComponents()
        {
            foreach (var component in this.WriteableComponents)
            {
                if (this.ComponentCompletitionCheckStrategy.CheckComponentIsNotFilled(component, this))
                {
                    // The text separates an empty value ("not filled") from one that has a value
                    // but is still rejected by the strategy ("filled").
                    var logMessage = string.Format("{0} : {1} - invalid", component.TranslatedDisplayName, string.IsNullOrEmpty(component.Value) ? "not filled" : "filled");
                    this.MessageLogger.AddWarning(logMessage);
                }
            }
        }

        private WizardStepState GetWizardStepState(bool applied)
        {
            var isFilled = this.IsStepFilled();
            // Only configuration entries owned by this step are passed with the fill result; the
            // completion strategy makes the final choice of State.
            var messageLoggerItems = this.Configuration.Where(e => e.Owner == this).ToList();
            return this.StepCompletitionCheckStrategy.GetWizardStepState(isFilled, messageLoggerItems, applied);
        }

     

        private void OnConfigurationChanged(ConfigurationChangedEventArgs c)
        {
            // Configuration changes are delegated to the injected handler, which receives this
            // step along with the event data.
            this.ConfigurationChangedHandler.Apply(c, this);
        }

        private void PrepareEvaluationScope()
        {
            // PrepareEvaluation itself returns early when the evaluator is already scoped to this
            // step.
            this.PrepareEvaluation(this.ExpressionEvalutor);
        }
        #endregion
    }
}
