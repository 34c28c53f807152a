/*
 * Holds a wizard component's state and lifecycle. Most public properties read and write the Config
 * object rather than a field, so spans, texts, mode and flags live in that config. Enabled and
 * Visible keep their own fields and raise their change events only when the value really changes.
 * OnChildComponentAdded links a child back to this parent and step, and a destroyed child is
 * unregistered from ComponentManager through its DestroyedEvent. Dispose raises DestroyedEvent
 * first, then disposes the children and clears the links that IsDestroyed checks one by one.
 */
using System;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.Model.Configuration;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Components
{
    public abstract partial class WizardComponent : IWizardConnectable, IWizardComponent, IDisposable
    {
        /// <summary>
        /// Backing value for Enabled, kept outside Config, unlike most of the properties below.
        /// </summary>
        private bool _enabled;

        /// <summary>
        /// Texts of this class (its resource entries are not in the tree).
        /// </summary>
        private static class Resources
        {
            internal const string ProvideValueGreaterThanZeroForColumnSpan = "Provide a value greater than zero for the column span.";
            internal const string ProvideValueGreaterThanZeroForRowSpan = "Provide a value greater than zero for the row span.";
            /// <summary>
            /// Passed as the parameter name to ArgumentNullException in
            /// ConvertValueToControlFormatValue.
            /// </summary>
            internal const string ExceptionElementNull = "value";
            /// <summary>
            /// ValueMeaningBuilder compares control text against this exact text and puts
            /// NothingSelected in its place.
            /// </summary>
            internal const string PleaseSelect = "Please select";
            internal const string NothingSelected = "Nothing selected";
        }


        /// <summary>
        /// The forced value comes from GetConfigValue, which tries the configuration item first,
        /// then the config default, then an empty string.
        /// </summary>
        private void ApplyControlMode()
        {
            // A forced value from configuration is only pushed in design mode and only for
            // ControlMode.Write; every other case leaves the control's value untouched.
            if (IsDesignMode && Mode == ControlMode.Write)
                Value = GetConfigValue();
        }

        /// <summary>
        /// Returns early when there is no evaluator, the evaluator is disposed, or there are no
        /// actions, so PrepareEvaluation only runs when at least one action follows.
        /// </summary>
        private void Evaluate(IEnumerable<IAction> actions)
        {
            if (ExpressionEvalutor == null || ExpressionEvalutor.IsDisposed)
                return;

            if (!actions.Any())
                return;

            // Preparation happens once, before any action runs, so every action works on the same
            // prepared evaluator.
            this.PrepareEvaluation(ExpressionEvalutor);

            // Actions run one after another in the order the sequence yields them.
            actions.ForEach(action => action.Run(ExpressionEvalutor));
        }

        /// <summary>
        /// Passes the changed property's name, the Control and the Config to Mapper.Mapp and
        /// returns whatever it reports.
        /// </summary>
        private bool MapConfigProperty(PropertyChangedEventArgs e)
        {
            return Mapper.Mapp(e.PropertyName, Control, Config);
        }

        [Browsable(false)]
        public virtual ICollection<IWizardComponent> ChildComponents
        {
            get
            {
                // Gives back the field itself; after Dispose this is null.
                return _children;
            }
        }

        [Browsable(false)]
        public virtual int ColumnSpan
        {
            get
            {
                return Config.ColumnSpan;
            }
            set
            {
                // Values below 1 are rejected; a value equal to the stored span returns without
                // writing.
                if (value < 1)
                    throw new ArgumentException(Resources.ProvideValueGreaterThanZeroForColumnSpan);
                else if (value == Config.ColumnSpan)
                    return;

                // Only valid, different values reach the config: for example, 3 over a stored 2
                // writes 3, while 2 over 2 returns without writing.
                Config.ColumnSpan = value;
            }
        }

        [Browsable(false)]
        public virtual IWizardContext Context
        {
            get { return _wizardContext; }
            set { _wizardContext = value; }
        }

        [Browsable(false)]
        public virtual Control Control
        {
            get { return _control; }
            protected set { _control = value; }
        }

        public virtual string DataBinding
        {
            get
            {
                return Config.DataBinding;
            }
            protected internal set
            {
                Config.DataBinding = value;
            }
        }

        public virtual string DefaultValue
        {
            get
            {
                return Config.DefaultValue;
            }
            set
            {
                Config.DefaultValue = value;
            }
        }

        public virtual string Description
        {
            get
            {
                return Config.Description;
            }
            set
            {
                Config.Description = value;
            }
        }

        public virtual string DisplayName
        {
            get
            {
                return Config.DisplayName;
            }
            set
            {
                Config.DisplayName = value;
            }
        }

        public virtual bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                // Setting the current value does nothing: disableIfNotAlwaysEnable is not called
                // and no event is raised.
                if (_enabled != value)
                {
                    _enabled = value;
                    // The field is updated first, so both disableIfNotAlwaysEnable and the
                    // EnabledChanged handlers see the new value.
                    disableIfNotAlwaysEnable();

                    OnEnabledChanged(EventArgs.Empty);
                }
            }
        }

        [Browsable(true)]
        public virtual string Identyfier
        {
            get
            {
                return Config.Id;
            }
            set
            {
                Config.Id = value;
            }
        }

        public virtual ControlMode Mode
        {
            get
            {
                return Config.Mode;
            }
            set
            {
                Config.Mode = value;
            }
        }

        [Browsable(false)]
        public virtual string TranslatedDefaultValue
        {
            get
            {
                // The config gives the translated text, or the plain one where no translation
                // stands. The same rule applies to the description and display name.
                return Config.TranslatedDefaultValue;
            }
            set
            {
                // Unlike the plain text setters, the translated setters go through a Config update
                // method that also receives this component.
                Config.UpdateTranslatedDefaultValue(value, this);
            }
        }

        [Browsable(false)]
        public virtual string TranslatedDescription
        {
            get
            {
                return Config.TranslatedDescription;
            }
            set
            {
                Config.UpdateTranslatedDescription(value, this);
            }
        }

        [Browsable(false)]
        public virtual string TranslatedDisplayName
        {
            get
            {
                return Config.TranslatedDisplayName;
            }
            set
            {
                Config.UpdateTranslatedDisplayName(value, this);
            }
        }

        [Browsable(false)]
        public virtual List<ITranslationEntry> Translations
        {
            get
            {
                // Translations reads and writes Config.ConfigpkgTranslations directly.
                return Config.ConfigpkgTranslations;
            }
            set
            {
                Config.ConfigpkgTranslations = value;
            }
        }

        [Browsable(false)]
        public virtual IPackage Package
        {
            get { return _package; }
            set { _package = value; }
        }

        [Browsable(false)]
        public virtual IWizardComponent ParentComponent
        {
            get { return _parentComponent; }
            set { _parentComponent = value; }
        }

        [Browsable(false)]
        public virtual IWizardStep ParentStep
        {
            get { return _wizardStep; }
            set { _wizardStep = value; }
        }

        [Browsable(false)]
        public virtual int RowSpan
        {
            get
            {
                return Config.RowSpan;
            }
            set
            {
                // Same rule as ColumnSpan: below 1 throws, and a value equal to the stored row
                // span is ignored.
                if (value < 1)
                    throw new ArgumentException(Resources.ProvideValueGreaterThanZeroForRowSpan);
                else if (value == Config.RowSpan)
                    return;

                Config.RowSpan = value;
            }
        }

        public virtual string ConvertValueToControlFormatValue(FormattedValue value)
        {
            // A null argument throws, with "value" as the parameter name.
            if (value == null)
                throw new ArgumentNullException(Resources.ExceptionElementNull);

            // A null inner value becomes an empty string; any other value passes through
            // unchanged.
            return (value.Value != null) ? value.Value : string.Empty;
        }

        protected virtual string GetConfigValue()
        {
            // A present configuration item wins even when its Value is null. The default value is
            // used only when there is no item, and an empty string only when Config is also null.
            if (ConfigurationItem != null)
                return ConfigurationItem.Value;
            else if (Config != null)
                return Config.DefaultValue;
            return string.Empty;
        }

        public virtual void SetValue(ConfigurationItem item)
        {
            // A null item is ignored, so Value keeps what it had.
            if (item == null)
                return;

            Value = item.Value;
        }

        public virtual ConfigurationItemValueType ValueType
        {
            get
            {
                // Returns the enum's default value, which is zero, unless a subclass overrides it.
                return default(ConfigurationItemValueType);
            }
        }

        public virtual bool ValueRequired
        {
            get
            {
                return Config.ValueRequired;
            }
            set
            {
                Config.ValueRequired = value;
            }
        }

        public virtual bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    // The control is updated only when one is attached, but VisibleChanged is
                    // raised either way.
                    if (Control != null)
                        Control.Visible = value;

                    OnVisibleChanged(EventArgs.Empty);
                }
            }
        }

        public virtual bool WriteDefault
        {
            get
            {
                return Config.WriteDefault;
            }
            set
            {
                Config.WriteDefault = value;
            }
        }

        public virtual string ValueMeaning
        {
            // Reads Control.Text, so it needs a Control; after Dispose, Control is null.
            get { return ValueMeaningBuilder(this.Control.Text); }
        }

        public virtual string TranslatedValueMeaning
        {
            get { return TranslatedValueMeaningBuilder(this.Control.Text); }
        }

        public virtual string ValueMeaningBuilder(string val)
        {
            // The match is exact and ordinal: "Please select" becomes "Nothing selected", and any
            // other text comes back as it was.
            return (val.Equals(Resources.PleaseSelect)) ? Resources.NothingSelected : val;
        }

        public virtual string TranslatedValueMeaningBuilder(string val)
        {
            // Defers to ValueMeaningBuilder, so overriding that method changes both results unless
            // this one is also overridden.
            return ValueMeaningBuilder(val);
        }

        protected internal virtual void OnChildComponentAdded(IWizardComponent component)
        {
            if (component is WizardComponent child)
            {
                // Removing the handler before adding it leaves exactly one subscription, even if
                // the same child is added twice.
                child.DestroyedEvent -= RegisterChildComponentHandler;
                child.DestroyedEvent += RegisterChildComponentHandler;
            }

            // The parent link is always set. The step is inherited only when the child has none
            // and this component has one.
            component.ParentComponent = this;

            if (component.ParentStep == null && this.ParentStep != null)
                component.ParentStep = this.ParentStep;
        }

        /// <summary>
        /// Raised by <see cref="Dispose"/> before the component's links are cleared.
        /// </summary>
        public event EventHandler DestroyedEvent;

        protected virtual void OnDestroyed() => DestroyedEvent?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// A destroyed child leaves the component scope.
        /// </summary>
        private void RegisterChildComponentHandler(object sender, EventArgs e) => ComponentManager?.UnRegisterComponent((IWizardComponent)sender);

        /// <summary>
        /// Returns false as soon as any link is still set. It is true only when every link is null
        /// and _config is ComponentConfig.Empty.
        /// </summary>
        public virtual bool IsDestroyed
        {
            get
            {
                if (_configuration != null)
                    return false;

                if (this.Context != null)
                    return false;

                if (this.Package != null)
                    return false;

                if (ComponentManager != null)
                    return false;

                if (this.ParentStep != null)
                    return false;

                if (this.ParentComponent != null)
                    return false;

                if (_children != null)
                    return false;

                return _config == ComponentConfig.Empty;
            }
        }

        public virtual void Dispose()
        {
            // Raising the event first lets handlers, such as a parent's
            // RegisterChildComponentHandler, see the component while its links still exist.
            OnDestroyed();

            if ((_children != null))
            {
                foreach (var childComponent in _children)
                {
                    if (childComponent == null)
                        continue;

                    // Each child is unregistered from this component's ComponentManager and then
                    // disposed. The child's own Dispose raises its DestroyedEvent, so a child
                    // wired by OnChildComponentAdded also reaches UnRegisterComponent through
                    // RegisterChildComponentHandler.
                    ComponentManager.UnRegisterComponent(childComponent);
                    childComponent.Dispose();
                }

                this._children.Clear();
            }

            this._children = null;

            if (_config != null)
            {
                // The handler is removed before Destroy, so ConfigurationChanged does not run for
                // any change raised while the config is destroyed.
                _config.PropertyChanged -= ConfigurationChanged;

                _config.Destroy();
            }

            // Empty is assigned in every case, and it is the value IsDestroyed compares against.
            _config = ComponentConfig.Empty;

            _dynamicProperties.Clear();

            this.Control = null;
            this.Context = null;

            // Mapper is cleared here, so the same instance maps nothing after Dispose.
            this.Mapper.Clear();

            // Setting the events to null drops all their subscribers, so a disposed component
            // raises nothing to former listeners.
            EnabledChanged = null;
            ValueChanged = null;
            TranslatedTextsChanged = null;
            VisbleChanged = null;

            ComponentManager = null;
            configDefaultTranslationFile = null;

            this.Package = null;
            this.ParentComponent = null;

            _configuration = null;

            this.ParentStep = null;

            // Tells the runtime not to run a finalizer for this instance, since cleanup has
            // already been done here.
            GC.SuppressFinalize(this);
        }
    }
}
