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
        private bool _enabled;


        private void ApplyControlMode()
        {
            // A forced value from configuration is only pushed in design mode and only for
            // ControlMode.ForceSet; every other case leaves the control's value untouched.
            if (this.IsDesignMode() && Mode == ControlMode.ForceSet)
                SetValue(GetConfigValue());
        }

        private void Evaluate(IEnumerable<IAction> actions)
        {
            // Evaluation is skipped without error when there is no evaluator or it is already
            // disposed, for example after teardown has begun.
            if (ExpressionEvalutor == null || ExpressionEvalutor.IsDisposed)
                return;

            // An empty action list returns before PrepareEvaluation, so the evaluator is not
            // prepared when there is nothing to run.
            if (!actions.Any())
                return;

            this.PrepareEvaluation(ExpressionEvalutor);

            actions.ForEach(action => action.Execute(ExpressionEvalutor));
        }

        private bool MapConfigProperty(PropertyChangedEventArgs e)
        {
            return Mapper.MapProperty(e.PropertyName, Control, Config);
        }

        [Browsable(false)]
        public virtual ICollection<IWizardComponent> ChildComponents
        {
            get
            {
                return this.K1OKSq0DA4;
            }
        }

        [Browsable(false)]
        public virtual int ColumnSpan
        {
            get
            {
                return Config.PropertyPane.Columnspan;
            }
            set
            {
                // Values below 1 are rejected; a value of exactly 1 returns without writing, so a
                // span already stored as, say, 3 stays 3 when 1 is assigned.
                if (value < 1)
                    throw new ArgumentException(Resources.ProvideValueGreaterThanZeroForColumnSpan);
                else if (value == 1)
                    return;

                Config.PropertyPane.Columnspan = value;
            }
        }

        [Browsable(false)]
        public virtual IWizardContext Context
        {
            get { return WtseK4Jfhi; }
            set { WtseK4Jfhi = value; }
        }

        [Browsable(false)]
        public virtual Control Control
        {
            get { return RyXeeedqdh; }
            protected set { RyXeeedqdh = value; }
        }

        public virtual string DataBinding
        {
            get
            {
                return Config.Mapping.DataBinding;
            }
            protected internal set
            {
                Config.Mapping.DataBinding = value;
            }
        }

        public virtual string DefaultValue
        {
            get
            {
                return Config.Mapping.DefaultValue;
            }
            set
            {
                Config.Mapping.DefaultValue = value;
            }
        }

        public virtual string Description
        {
            get
            {
                return Config.Common.Description;
            }
            set
            {
                Config.Common.Description = value;
            }
        }

        public virtual string DisplayName
        {
            get
            {
                return Config.Common.DisplayName;
            }
            set
            {
                Config.Common.DisplayName = value;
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
                // Assigning the current value raises nothing; on a change the status callback runs
                // before the EventArgs event, so handlers of EnabledChanged see the status already
                // applied.
                if (_enabled != value)
                {
                    _enabled = value;
                    OnEnabledStatusChanged(value);

                    OnEnabledChanged(EventArgs.Empty);
                }
            }
        }

        [Browsable(true)]
        public virtual string Identyfier
        {
            get
            {
                return Config.UniqeName;
            }
            set
            {
                Config.UniqeName = value;
            }
        }

        public virtual ControlMode Mode
        {
            get
            {
                return Config.Common.ControlMode;
            }
            set
            {
                Config.Common.ControlMode = value;
            }
        }

        [Browsable(false)]
        public virtual string TranslatedDefaultValue
        {
            get
            {
                // A non-empty GUID means the text comes from the translation table; Guid.Empty
                // falls back to the plain default value. The same rule applies to the description
                // and display name.
                return (Config.DefaultValueGuid != Guid.Empty) ? this.GetLabelStringFromTranslation(Config.DefaultValueGuid) : Config.Mapping.DefaultValue;
            }
            set
            {
                this.SetTranslatedValueTo(Config.DefaultValueGuid, value, Config.ConfigpkgTranslations);
            }
        }

        [Browsable(false)]
        public virtual string TranslatedDescription
        {
            get
            {
                return (Config.DescriptionGuid != Guid.Empty) ? this.GetLabelStringFromTranslation(Config.DescriptionGuid) : Config.Common.Description;
            }
            set
            {
                this.SetTranslatedValueTo(Config.DescriptionGuid, value, Config.ConfigpkgTranslations);
            }
        }

        [Browsable(false)]
        public virtual string TranslatedDisplayName
        {
            get
            {
                return (Config.DisplayNameGuid != Guid.Empty) ? this.GetLabelStringFromTranslation(Config.DisplayNameGuid) : Config.Common.DisplayName;
            }
            set
            {
                this.SetTranslatedValueTo(Config.DisplayNameGuid, value, Config.ConfigpkgTranslations);
            }
        }

        [Browsable(false)]
        public virtual List<ITranslationEntry> Translations
        {
            get
            {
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
            get { return Q2weARZTqy; }
            set { Q2weARZTqy = value; }
        }

        [Browsable(false)]
        public virtual IWizardComponent ParentComponent
        {
            get { return a87emaRH8W; }
            set { a87emaRH8W = value; }
        }

        [Browsable(false)]
        public virtual IWizardStep ParentStep
        {
            get { return D5He8PH1bf; }
            set { D5He8PH1bf = value; }
        }

        [Browsable(false)]
        public virtual int RowSpan
        {
            get
            {
                return Config.PropertyPane.Rowspan;
            }
            set
            {
                // Same rule as ColumnSpan: below 1 throws, and 1 is ignored, so an existing larger
                // row span is never reset to 1.
                if (value < 1)
                    throw new ArgumentException(Resources.ProvideValueGreaterThanZeroForRowSpan);
                else if (value == 1)
                    return;

                Config.PropertyPane.Rowspan = value;
            }
        }

        public virtual string ConvertValueToControlFormatValue(FormattedValue value)
        {
            if (value == null)
                throw new ArgumentNullException(Resources.ExceptionElementNull);

            // A null formatted string becomes an empty string, so callers always get a non-null
            // text to place in the control.
            return (value.FormattedStringWithoutUnits != null) ? value.FormattedStringWithoutUnits : string.Empty;
        }

        protected virtual string GetConfigValue()
        {
            // The live configuration item wins over the configured default value; with neither
            // present the result is an empty string, never null.
            if (ConfigurationItem != null)
                return ConfigurationItem.Value;
            else if (Config != null)
                return Config.Mapping.DefaultValue;
            return string.Empty;
        }

        public virtual void SetValue(ConfigurationItem item)
        {
            // A null item is ignored instead of clearing the current value.
            if (item == null)
                return;

            SetValue(item.Value);
        }

        public virtual ConfigurationItemValueType ValueType
        {
            get
            {
                // The base type reports the enum's default member; derived components override
                // this to declare their real value type.
                return default(ConfigurationItemValueType);
            }
        }

        public virtual bool ValueRequired
        {
            get
            {
                return Config.Validation.ValueRequired;
            }
            set
            {
                Config.Validation.ValueRequired = value;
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
                // Same pattern as Enabled: no events on an unchanged value, and the status
                // callback runs before VisibleChanged is raised.
                if (_visible != value)
                {
                    _visible = value;
                    OnVisibleStatusChanged(value);

                    OnVisibleChanged(EventArgs.Empty);
                }
            }
        }

        public virtual bool WriteDefault
        {
            get
            {
                return Config.Mapping.WriteDefault;
            }
            set
            {
                Config.Mapping.WriteDefault = value;
            }
        }

        public virtual string ValueMeaning
        {
            // Reads the control's current text, so this throws once Dispose has set Control to
            // null.
            get { return ValueMeaningBuilder(this.Control.Text); }
        }

        public virtual string TranslatedValueMeaning
        {
            get { return TranslatedValueMeaningBuilder(this.Control.Text); }
        }

        public virtual string ValueMeaningBuilder(string val)
        {
            // Only an exact, case-sensitive match with the "please select" text is reported as
            // nothing selected; any other text is returned as it is, and a null text throws.
            return (val.Equals(Resources.PleaseSelect)) ? Resources.NothingSelected : val;
        }

        public virtual string TranslatedValueMeaningBuilder(string val)
        {
            return this.GetStringTranslationByProperty(val);
        }

        protected internal virtual void OnChildComponentAdded(IWizardComponent component)
        {
            // Removing the handler before adding it keeps exactly one subscription when the same
            // child is added more than once.
            component.DestroyedEvent -= RegisterChildComponentHandler;
            component.DestroyedEvent += RegisterChildComponentHandler;

            component.ParentComponent = this;

            // A child only inherits this component's step when it has none of its own, so a step
            // set explicitly on the child is never overwritten.
            if (component.ParentStep == null && this.ParentStep != null)
                component.ParentStep = this.ParentStep;
        }

        public virtual bool IsDestroyed
        {
            get
            {
                if (Wq8KiMYBq8 != null)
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

                if (K1OKSq0DA4 != null)
                    return false;

                // Every link must already be null and the config must be the shared Empty
                // instance; Dispose sets the config to Empty rather than null, so a null config
                // does not count as destroyed.
                return LAQKG9nf9w == ComponentConfig.Empty;
            }
        }

        public virtual void Dispose()
        {
            // OnDestroyed runs first, while every link is still set, so handlers of DestroyedEvent
            // can still read this component's parent, step and config before they are cleared.
            OnDestroyed();

            if ((K1OKSq0DA4 != null))
            {
                foreach (var childComponent in K1OKSq0DA4)
                {
                    if (childComponent == null)
                        continue;

                    ComponentManager.UnRegisterComponent(childComponent);
                    childComponent.Dispose();
                }

                this.K1OKSq0DA4.Clear();
            }

            // Children are disposed and the list cleared before the list reference is nulled, so
            // each child runs its own teardown while this component is still fully linked;
            // ComponentManager is nulled later, so it must still be set here or the unregister
            // call throws.
            this.K1OKSq0DA4 = null;

            if (LAQKG9nf9w != null)
            {
                // The change handler is detached before the nested config is disposed, so
                // disposing it cannot call back into OnConfigChanged on a half-torn-down
                // component.
                LAQKG9nf9w.PropertyChanged -= OnConfigChanged;

                LAQKG9nf9w.DisposeNestIfCan();
            }

            // The config becomes the shared Empty instance rather than null, which is what
            // IsDestroyed checks for.
            LAQKG9nf9w = ComponentConfig.Empty;

            dUKK5MGG6H.Clear();

            this.Control = null;
            this.Context = null;

            // Mapper is disposed here but is not cleared, so the same instance must not be used
            // again after Dispose.
            this.Mapper.Dispose();

            DcBKtGmWSo = null;
            WIxKVxvnOe = null;
            LuoKgNvbOr = null;
            fP1KzLTnk3 = null;

            ComponentManager = null;
            IQFKHI5lg8 = null;

            this.Package = null;
            this.ParentComponent = null;

            Wq8KiMYBq8 = null;

            this.ParentStep = null;

            GC.SuppressFinalize(this);
        }
    }
}
