using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Xml.Serialization;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.WizardEngine.Steps.Configs;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    /// <summary>
    ///     Configuration for the step
    /// </summary>
    public class StepConfig : ComponentConfig, IStepConfig
    {
        /// <summary>
        ///     Defines the ordering of the properties on the control
        ///     These values are used to override the ordering of the standard
        ///     properties in the ComponentConfig class and also to enforce
        ///     the ordering on child classes
        /// </summary>
        protected class StepOrdering : ComponentOrdering
        {
            /// <summary>
            /// These numbers set the position in the designer property grid, so new properties
            /// should use numbers that keep this sequence.
            /// </summary>
            public const int _1_IsGeneral = 1;
            public const int _12_IsProduction = 12;
            public const int _20_ManualFileName = 20;
            public const int _22_ManualPage = 22;
            public const int _106_Order = 106;
        }

        /// <summary>
        ///     Step control default values
        /// </summary>
        protected static class StepDefaults
        {
            public const bool IsGeneral = false;
            /// <summary>
            /// -1 is the value used when no page is set; TranslatedManualPage returns the same
            /// value when a page cannot be resolved.
            /// </summary>
            public const int ManualPage = -1;
            public const int DefaultOrder = 0;
        }

        /// <summary>
        ///     Static reference to step with null values being empty for tooltips
        /// </summary>
        public static readonly StepConfig EmptyConfig = new StepConfig();

        /// <summary>
        ///     OnNavigating conditions
        /// </summary>
        private List<ICondition> _onNavigating = new List<ICondition>();

        /// <summary>
        ///     Is this a general page
        /// </summary>
        private bool _isGeneral;

        /// <summary>
        ///     Indicates whether sensor is physical or not (null for inheritance)
        /// </summary>
        private bool? _isProduction;

        /// <summary>
        ///     The name of the manual file that is to be opened for this step
        /// </summary>
        private string _manualFileName;

        /// <summary>
        ///     The page in the manual that is to be opened for this step
        /// </summary>
        private int _manualPage = StepDefaults.ManualPage;

        /// <summary>
        ///     Order value for Legacy WW Displayer pages
        /// </summary>
        private int _order;

        /// <summary>
        ///     Is this a general page
        /// </summary>
        [TypeConverter(typeof(LowerCaseBooleanConverter))]
        [PropertyOrder(StepOrdering._1_IsGeneral)]
        [DefaultValue(StepDefaults.IsGeneral)]
        public virtual bool IsGeneral
        {
            get => _isGeneral;
            set
            {
                // The early return keeps repeated assignments of the same value from raising
                // PropertyChanged.
                if (_isGeneral == value)
                {
                    return;
                }

                _isGeneral = value;
                OnPropertyChanged(nameof(IsGeneral));
            }
        }

        /// <summary>
        ///     Indicating whether sensor is physical or not (=null for inheritance)
        /// </summary>
        [TypeConverter(typeof(NullableBoolConverter))]
        [PropertyOrder(StepOrdering._12_IsProduction)]
        public virtual bool? IsProduction
        {
            get => _isProduction;
            set
            {
                // Nullable.Equals treats two nulls as equal and null as different from false, so
                // moving between inherited and explicit false still raises a change.
                if (Nullable.Equals(_isProduction, value))
                {
                    return;
                }

                _isProduction = value;
                OnPropertyChanged(nameof(IsProduction));
            }
        }

        /// <summary>
        /// Controls the serialization of the 'IsProduction' property
        /// Method name is the actual wording in order to trigger serialization with Microsoft XML Serializer
        /// </summary>
        /// <returns>Returns <c>true</c> if the 'IsProduction' property value will be persisted, <c>false</c> otherwise</returns>
        protected internal virtual bool ShouldSerializeIsProduction()
        {
            // Null means the value is inherited, so it is left out of the file; both true and
            // false are written because each overrides the inherited value.
            return IsProduction.HasValue;
        }

        /// <summary>
        ///     Manual file for step
        /// </summary>
        [PropertyOrder(StepOrdering._20_ManualFileName)]
        public virtual string ManualFileName
        {
            get => _manualFileName;
            set
            {
                // Ordinal comparison means a change in letter case alone counts as a new file name
                // and raises change events.
                if (string.Equals(_manualFileName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _manualFileName = value;

                // The translated name is derived from ManualFileName, so its change is raised too;
                // otherwise bindings to TranslatedManualFileName would keep showing the old
                // translation.
                OnPropertyChanged(nameof(TranslatedManualFileName));
                OnPropertyChanged(nameof(ManualFileName));
            }
        }

        /// <summary>
        /// Controls the serialization of the 'ManualFileName' property
        /// Method name is the actual wording in order to trigger serialization with Microsoft XML Serializer
        /// </summary>
        /// <returns>Returns <c>true</c> if the 'ManualFileName' property value will be persisted, <c>false</c> otherwise</returns>
        protected internal virtual bool ShouldSerializeManualFileName()
        {
            // Null and empty names are both left out, so an empty name does not round-trip and
            // reads back as null.
            return !string.IsNullOrEmpty(ManualFileName);
        }

        /// <summary>
        ///     Manual page for step
        /// </summary>
        [DefaultValue(StepDefaults.ManualPage)]
        [PropertyOrder(StepOrdering._22_ManualPage)]
        public virtual int ManualPage
        {
            get => _manualPage;
            set
            {
                if (_manualPage == value)
                {
                    return;
                }

                _manualPage = value;

                // TranslatedManualPage is derived from ManualPage, so listeners must hear about
                // both.
                OnPropertyChanged(nameof(TranslatedManualPage));
                OnPropertyChanged(nameof(ManualPage));
            }
        }

        /// <inheritdoc />
        [ReadOnly(true)]
        [Browsable(false)]
        public override bool BlankLineAfter => base.BlankLineAfter;

        /// <inheritdoc />
        [ReadOnly(true)]
        [Browsable(false)]
        public override bool OmitIfEmpty => base.OmitIfEmpty;

        /// <inheritdoc />
        [Browsable(false)]
        public override List<IAction> OnClickActions => base.OnClickActions;

        /// <summary>
        ///     Gets the navigation conditions used to validate whether this step should be hidden
        /// </summary>
        [Category("Conditions and Actions")]
        [Editor("DRAVEVIO.DriveStartup.StepDesigner.Editors.ConditionsCollectionEditor, DRAVEVIO.DriveStartup.StepDesigner.Editors",
            typeof(UITypeEditor))]
        [XmlArrayItem("OnNavigating")]
        public virtual List<ICondition> OnNavigatingConditions => _onNavigating;

        /// <inheritdoc />
        [Browsable(false)]
        public override List<IAction> OnValueChangeActions => base.OnValueChangeActions;

        /// <inheritdoc />
        [ReadOnly(true)]
        [Browsable(false)]
        public override bool PageBreakAfter => base.PageBreakAfter;

        /// <summary>
        ///     Order value for Legacy WW Displayer pages
        /// </summary>
        [DefaultValue(StepDefaults.DefaultOrder)]
        [PropertyOrder(StepOrdering._106_Order)]
        public virtual int Order
        {
            get => _order;
            set
            {
                if (_order == value)
                {
                    return;
                }

                _order = value;
                OnPropertyChanged(nameof(Order));
            }
        }

        /// <summary>
        ///     Read-only property to get the translation for ManualFileName
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual string TranslatedManualFileName => (string)FetchTranslatedText(ManualFileName, (string)null, nameof(ManualFileName));

        /// <summary>
        ///     Read-only property to get the translation for ManualPage
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual int TranslatedManualPage
        {
            get
            {
                try
                {
#pragma warning disable S1065
                    int fetchedManualPage;
                    // The page number goes through the translation lookup as text and is parsed
                    // back. A translation that is not a whole number gives -1, for example "12"
                    // gives 12 but "twelve" gives -1.
                    if (int.TryParse((string)FetchTranslatedText(ManualPage.ToString(), (string)null, nameof(ManualPage)), out fetchedManualPage))
                    {
                        return fetchedManualPage;
                    }
                    else
                    {
                        return -1;
                    }
#pragma warning restore S1065
                }
                catch
                {
                    // Any failure in the lookup is also reported as -1, the same value as
                    // StepDefaults.ManualPage, so a property getter never throws into a designer
                    // grid.
                    return -1;
                }
            }
        }

        /// <inheritdoc />
        public override object Clone()
        {
            // The base clone copies the list reference, so a fresh list is needed here; without it
            // the clone and the original would share one condition list and editing one would
            // change the other.
            var c = (StepConfig)base.Clone();
            c._onNavigating = new List<ICondition>();
            // Each condition is cloned as well, so changes to a copied condition never reach the
            // original step. This throws if OnNavigatingConditions is null on the source.
            c.OnNavigatingConditions.AddRange(OnNavigatingConditions.Select(con => (ICondition)con.Clone()));

            return c;
        }

        /// <inheritdoc />
        protected internal override bool ShouldSerializeDataBinding() => false;

        /// <inheritdoc />
        protected internal override bool ShouldSerializeDefaultValue() => false;

        /// <inheritdoc />
        protected internal override bool ShouldSerializeHeight() => false;

        /// <inheritdoc />
        protected internal override bool ShouldSerializeLocation() => false;

        /// <inheritdoc />
        protected internal override bool ShouldSerializeWidth() => false;
    }
}
