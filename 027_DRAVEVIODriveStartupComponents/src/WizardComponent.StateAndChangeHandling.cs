using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;

namespace DRAVEVIO.DriveStartup.Components
{
    /// <summary>
    ///     Provides functionality to custom wizard components.
    /// </summary>
    public abstract partial class WizardComponent : IWizardConnectable, IWizardComponent, IDisposable
    {
        /// <summary>
        ///     The configuration item representing the current instance.
        /// </summary>
        /// <remarks>
        ///     This will return null until properly configured (i.e. component.Config.IsConfigured is false).
        /// </remarks>
        public virtual ConfigurationItem ConfigurationItem
        {
            get
            {
                if (Config == null)
                {
                    throw new InvalidOperationException(
                        "Component has to be attached to a ConfigPkg before being able to get a the configuration item.");
                }

                // The null check above throws when no config is attached at all; an attached but
                // unconfigured component instead yields null, so callers must handle both
                // outcomes.
                return !IsConfigured || !IsDataBound ? null : Configuration[DataBinding];
            }
        }

        /// <summary>
        ///     The configpkg language enum of the currently selected language in the wizard
        /// </summary>
        public virtual int CurrentConfigpkgLanguageEnum => Config.CurrentConfigpkgLanguageEnum;

        /// <summary>
        ///     The drive language enum of the currently selected language for the wizard
        /// </summary>
        public virtual int CurrentDriveLanguageEnum => Config.CurrentDriveLanguageEnum;

        /// <summary>
        ///     Indicator if the component is connected to a digital connector.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsConnected => Context != null;

        /// <summary>
        ///     Indicator if the component's controls are created.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsControlCreated => Control != null;

        /// <summary>
        ///     Indicator if data has been assigned to the component.
        /// </summary>
        public virtual bool IsDataBound => !string.IsNullOrEmpty(DataBinding);

        /// <summary>
        ///     Indicator if component currently is in the design mode.
        /// </summary>
        public virtual bool IsDesignMode
        {
            get => _isInDesignerMode;
            set => SetIsDesignMode(value);
        }

        /// <summary>
        ///     Indicator if the component has been given its configuration (see <see cref="Connect" />).
        /// </summary>
        private bool IsConfigured => Configuration != null;

        private bool _isDisplayed;

        /// <summary>
        ///     Set while the component is displayed or loaded, so that the value set meanwhile raises no
        ///     <see cref="ValueChanged" />.
        /// </summary>
        private bool _isDisplayingOrLoading;

        /// <summary>
        ///     Indicator if currently bound to a drive.
        /// </summary>
        public virtual bool IsDriveBound => ParameterAddress.IsValid(DataBinding);

        /// <summary>
        ///     Indicator if the component is displayed.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsDisplayed
        {
            get => _isDisplayed;
            private set => _isDisplayed = value;
        }

        /// <summary>
        ///     The row the component is shown in.
        /// </summary>
        [Browsable(false)]
        public virtual int Row
        {
            get => Config.Row;
            set => Config.Row = value;
        }

        /// <summary>
        ///     Manager for this component. This is only used for components added dynamically through
        ///     <see cref="WizardComponentCollection.AddControl" />.
        /// </summary>
        protected internal virtual IComponentScope<IWizardComponent> ComponentManager { get => _scope;
            set => _scope = value; }

        /// <summary>
        ///     Indicator of whether component should have its value cleared after Disconnect
        /// </summary>
        /// <remarks>
        ///     This indicator shall be returned as true only if the component value should be cleared when a disconnection-type
        ///     action is activated.
        /// </remarks>
        public virtual bool ClearValueAfterDisconnect => false;

        /// <summary>
        ///     Method that controls use internally to add or update a translation entry.
        /// </summary>
        /// <remarks>
        ///     Optimally we would have this method be internal, but unfortunately the overlying controls may be in a
        ///     different assembly, so we cannot use the internal keyword as we need it accessible for protected overrides as
        ///     well.
        /// </remarks>
        /// <param name="translation">The translated value.</param>
        /// <param name="translationId">The corresponding translation id for which the translation should be added</param>
        /// <param name="languageId">The language enum id to add</param>
        /// <param name="ifTranslated">Indicates if the component is translated</param>
        /// <returns>Success of the translation configuration</returns>
        public virtual bool AddOrUpdateTranslation(string translation, string translationId, string languageId, bool ifTranslated)
        {
            return Config.AddOrUpdateTranslation(this, translation, translationId, languageId, ifTranslated);
        }

        /// <summary>
        ///     Clones the component.
        /// </summary>
        /// <returns>The clone.</returns>
        public virtual IWizardComponent Clone()
        {
            // Requires every concrete component type to have a public parameterless constructor,
            // otherwise Activator.CreateInstance throws.
            var clone = (WizardComponent) Activator.CreateInstance(GetType());

            // The config is cloned rather than shared, so edits to the clone's config do not
            // affect this instance.
            clone.Config = (IComponentConfig) Config.Clone();
            clone.IsDesignMode = IsDesignMode;

            // Each element is cloned individually so the two components never share entries in
            // this list.
            clone._children.AddRange(_children.Select(x => x.Clone()));

            return clone;
        }

        /// <summary>
        ///     Indicates if the component has a value filled in
        /// </summary>
        /// <returns>true if filled in, false if the value is missing</returns>
        public virtual bool IsFilledIn()
        {
            // A value equal to the "<empty>" marker counts as not filled in, the same as null or
            // an empty string.
            return !string.IsNullOrEmpty(Value) && Value != "<empty>";
        }

        /// <summary>
        ///     Determines whether the properties of this component can be written to the target drive.
        /// </summary>
        /// <returns>
        ///     <c>True</c> if the properties can be written to the drive, otherwise <c>false</c>.
        /// </returns>
        public virtual bool IsWritingToProject()
        {
            // Both conditions must hold: the data path must be bound to the project rather than to
            // a drive parameter, and the mode must be Write; read modes never write to the project.
            return IsDataBound && !IsDriveBound && Mode == ControlMode.Write;
        }

        /// <summary>
        ///     Indicates if the component is required and filled in.
        /// </summary>
        /// <seealso cref="Required" />
        /// <returns></returns>
        public virtual bool MustBeFilled()
        {
            // Returns true only when the component is required and also has a value; an optional
            // component always yields false.
            return ValueRequired && IsFilledIn();
        }

        /// <summary>
        ///     Simple text representation of the component.
        /// </summary>
        /// <returns>Text representation of the component.</returns>
        public override string ToString()
        {
            return $"{GetType().Name} : Connector: {Context} : IsConfigured: {IsConfigured}";
        }

        /// <summary>
        ///     Gets the value of the component from the range of provided values.
        /// </summary>
        /// <typeparam name="T"> The type of values that should be selected from</typeparam>
        /// <param name="controlValue">The contol value.</param>
        /// <param name="configValue">The configuration value.</param>
        /// <returns>The configuration value if it is present, otherwise the value set on the control.</returns>
        protected static T GetValue<T>(T controlValue, T configValue)
        {
            // A config value equal to default(T) is treated as absent, so for value types a
            // genuine 0 or false in the config falls back to the control value. For example,
            // GetValue(5, 0) returns 5 and GetValue(5, 3) returns 3.
            return Equals(configValue, default(T)) ? controlValue : configValue;
        }

        /// <summary>
        ///     Adds a child control to the component.
        /// </summary>
        /// <param name="component">Component to add.</param>
        public virtual void AddControl(IWizardComponent component)
        {
            // Adding to a missing or disposed control would fail, so the child is silently dropped
            // in that case.
            if (Control == null || Control.IsDisposed)
            {
                return;
            }

            Control.Controls.Add(component.Control);
        }

        /// <summary>
        ///     Creates a <see cref="IComponentConfig" />.
        /// </summary>
        /// <remarks>
        ///     Should return an empty instance. The returned instance is used when serializing the object.
        /// </remarks>
        /// <returns>A valid, unconfigured component configuration.</returns>
        protected virtual IComponentConfig CreateConfig()
        {
            return new ComponentConfig();
        }

        /// <summary>
        ///     Initializes the component with the values from its <see cref="IComponentConfig" />.
        /// </summary>
        protected virtual void InitializeFromConfig()
        {
            Mapper.Mapp(Control, Config);
        }

        /// <summary>
        ///     Creates an custom display string for the control type.
        /// </summary>
        /// <param name="componentType">Type of the component.</param>
        /// <returns></returns>
        protected virtual string GetControlType(Type componentType)
        {
            var output = string.Empty;
            if (componentType.IsGenericType)
            {
                var interfaces = componentType.GetGenericArguments();
                foreach (var type in interfaces)
                {
                    // The first generic argument that derives from Control and carries a
                    // DisplayNameAttribute wins, and any names collected so far are discarded.
                    if (type.IsSubclassOf(typeof(Control)))
                    {
                        var iTypeAttributes = type.GetCustomAttributes(typeof(DisplayNameAttribute), false);
                        if (iTypeAttributes.Length != 0)
                        {
                            return ((DisplayNameAttribute)iTypeAttributes[0]).DisplayName;
                        }
                    }

                    // Arguments without a display name are appended with a trailing separator, so
                    // the result ends with the separator.
                    output = output + type.Name + "<separator>";
                }
            }
            else
            {
                var typeAttributes = componentType.GetCustomAttributes(typeof(DisplayNameAttribute), false);
                // Falls back to the plain type name when no DisplayNameAttribute is declared
                // directly on the type; inherited attributes are not considered.
                output = typeAttributes.Length == 0 ? componentType.Name : ((DisplayNameAttribute)typeAttributes[0]).DisplayName;
            }
            return output;
        }

        /// <summary>
        ///     Handles IsEnable changed events.
        /// </summary>
        /// <param name="e"><see cref="EventArgs" /> instance.</param>
        protected virtual void OnEnabledChanged(EventArgs e)
        {
            // The helper runs only on a transition to disabled, before listeners are notified.
            if (!Enabled)
            {
                ApplyControlMode();
            }

            OnEnabledChanged();
        }

        /// <summary>
        ///     Occurs when a child component has been added.
        /// </summary>
        /// <param name="component">The added component.</param>
        public virtual void ChildComponentAdded(IWizardComponent component)
        {
            OnChildComponentAdded(component);
        }

        /// <summary>
        ///     Occurs when the component changes the value of selection.
        /// </summary>
        /// <remarks>
        ///     When overriding a method the WizardComponent.ValueChanged event should be raised when applicable.<br />
        ///     For example, if the component has a data path, the event should not be raised if the control value was changed
        ///     internally in the wizard due to data binding.
        /// </remarks>
        /// <param name="e"><see cref="EventArgs" /> instance.</param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            // Value-change actions run only at runtime; in the designer, edits must not trigger
            // wizard actions.
            if (!IsDesignMode)
            {
                Evaluate(OnValueChangeActions);
            }

            // Actions above still run when this flag is set; only the public event is suppressed.
            if (_isDisplayingOrLoading)
            {
                return;
            }

            ValueChanged?.Invoke(this, e);
        }

        /// <summary>
        ///     Occurs when the component's visibility changes.
        /// </summary>
        protected virtual void OnVisibleChanged(EventArgs e)
        {
            // The helper runs only on a transition to hidden, before listeners are notified.
            if (!Visible)
            {
                ApplyControlMode();
            }

            OnVisibleChanged();
        }

        /// <summary>
        ///     Prepares the component for expression evaluation.
        /// </summary>
        /// <param name="evaluator">The evaluator instance.</param>
        public virtual void PrepareEvaluation(IExpressionEvaluator evaluator)
        {
            // A wizard step is the top of the preparation chain, so the recursion stops here
            // instead of walking further up the parent chain.
            if (this is IWizardStep)
            {
                return;
            }

            if (ParentComponent != null)
            {
                ParentComponent.PrepareEvaluation(evaluator);
            }
        }

        /// <summary>
        ///     Runs the conditions on the evaluator.
        /// </summary>
        /// <param name="conditions">Conditions to run.</param>
        /// <returns><c>True</c> if the conditions are met, otherwise <c>false</c>.</returns>
        /// <remarks>
        ///     Prepares the component for evaluation.
        /// </remarks>
        protected virtual bool RunConditions(IEnumerable<ICondition> conditions)
        {
            // Without a live evaluator the conditions are reported as not met, even when the list
            // is empty.
            if (ExpressionEvalutor == null || ExpressionEvalutor.IsDisposed)
            {
                return false;
            }

            // An empty condition set is always satisfied, and the evaluation preparation is
            // skipped.
            if (!conditions.Any())
            {
                return true;
            }

            PrepareEvaluation(ExpressionEvalutor);

            // All conditions are evaluated before combining, because Select is consumed fully by
            // All only until the first false; evaluation therefore stops at the first failing
            // condition.
            return conditions.Select(EvaluateCondition).All(x => x);
        }

        /// <summary>
        ///     Wires the component up to its controller.
        /// </summary>
        private void Wireup()
        {
            ApplyControlMode();
        }

        /// <summary>
        ///     Handles the process of changed control mode events.
        /// </summary>
        /// <param name="c">Sender object.</param>
        /// <param name="e"><see cref="EventArgs" /> instance.</param>
        private void Controller_ControlModeChanged(object c, EventArgs e)
        {
            var mode = ((IWizardComponent)c).Mode;
            // Read and Write modes are filtered out here; only the remaining modes are applied.
            if (mode == ControlMode.Read || mode == ControlMode.Write)
            {
                return;
            }

            ApplyControlMode();
        }

        /// <summary>
        ///    Handle the mapper parameters of the control and defines the behaviour for TargetDevice updation.
        /// </summary>
        /// <param name="c">object instance within the control</param>
        /// <param name="e">Event arguments</param>
        private void ConfigurationChanged(object c, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Display updates are applied only while the component is shown, but mapped properties
            // are updated below regardless of display state.
            if (IsDisplayed && !MapConfigProperty(e))
            {
                if (e.PropertyName.Equals("ChildComponentActive"))
                {
                    DisplaySubComponents();
                }
                else
                {
                    // The refresh is marshalled onto the GUI thread, since the property change may
                    // be raised from another thread.
                    Control.BeginInvokeOnGui(ResizeWizardComponent);
                }
            }

            UpdateMappedProperties(e);
        }

        /// <summary>
        /// Handle the properties those needs to be update to the TargetDevice.
        /// </summary>
        /// <param name="c">object instance within the control</param>
        private void UpdateMappedProperties(PropertyChangedEventArgs c)
        {
            if (Config == null)
            {
                return;
            }

            // Translation syncing and designer notifications apply only in design mode; at runtime
            // config changes stop here.
            if (!IsDesignMode)
            {
                return;
            }

            var propDescriptor = TypeDescriptor.GetProperties(Config).Find(c.PropertyName, true);
            if (propDescriptor == null)
            {
                return;
            }

            var value = propDescriptor.GetValue(Config);
            if (c.PropertyName == "<translated property>")
            {
                configDefaultTranslationFile.RenameTranslationsForComponent(this);
            }

            // Translations are updated for every property change, not only for the translated
            // property handled above.
            Config.AddOrUpdateTranslation(this, c.PropertyName, "<translation id>", false);
            // Update the translations
            configDefaultTranslationFile.AddTranslations(Config.ConfigpkgTranslations);

            if (!IsDisplayed)
            {
                return;
            }

            // A control without a site is not hosted by a designer, so there is no change service
            // to notify.
            if (Control.Site == null)
            {
                return;
            }

            var changeService = (IComponentChangeService)Control.Site.GetService(typeof(IComponentChangeService));
            // Passing the same value as old and new still marks the component as changed, so the
            // designer persists the edit.
            changeService.OnComponentChanged(Control, propDescriptor, value, value);
        }

        /// <summary>
        ///     Occurs when the enabled property changes.
        /// </summary>
        private void OnEnabledChanged()
        {
            EnabledChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        ///     Occurst when the visibility changes.
        /// </summary>
        private void OnVisibleChanged()
        {
            VisbleChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Using this class we are adding actions when item is being clicked on
        /// </summary>
        /// <param name="c">Object</param>
        /// <param name="e">Event Arguments</param>
        private void OnClicked(object c, EventArgs e)
        {
            Evaluate(OnClickActions);
        }
    }
}
