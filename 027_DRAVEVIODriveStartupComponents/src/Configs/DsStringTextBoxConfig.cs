using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.StepDesigner.Core.Api;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    /// <summary>
    /// Configuration class for DsStringTextBox component. Represents a configuration used to customize DsStringTextBox component.
    /// </summary>
    public class DsStringTextBoxConfig : LabeledComponentConfig
    {
        /// <summary>
        /// Empty strings mean no bound or unit is set, and they match the DefaultValue attributes,
        /// so an unset value is left out when serialized.
        /// </summary>
        protected static class DsStringTextBoxDefaults
        {
            public const string Max = "";
            public const string Min = "";
            public const string Unit = "";
        }

        /// <summary>
        /// These numbers set the order of the properties in the designer grid. They are spaced
        /// apart so the base class or subclasses can place their own entries between them.
        /// </summary>
        protected class DsStringTextBoxOrdering : LabeledComponentConfig.LabeledComponentOrdering
        {
            public const int _12_Max = 12;
            public const int _14_Min = 14;
            public const int _16_Unit = 16;
            public const int _230_InfoPanelWidth = 230;
        }

        /// <summary>
        /// With of InfoPanel.
        /// </summary>
        [PropertyOrder((int)DsStringTextBoxOrdering._230_InfoPanelWidth)]
        [Category("Configuration")]
        public virtual int? InfoPanelWidth
        {
            get
            {
                return this._InfoPanelWidth;
            }
            set
            {
                // The event is raised only on a real change, so assigning the same width again, or
                // null again, does not notify listeners.
                if (this._InfoPanelWidth != value)
                {
                    this._InfoPanelWidth = value;
                    this.OnPropertyChanged("InfoPanelWidth");
                }
            }
        }

        /// <summary>
        /// The name follows the ShouldSerialize pattern. A null width is left out of serialization
        /// rather than written as an empty value.
        /// </summary>
        private bool ShouldSerializeInfoPanelWidth()
        {
            return this.InfoPanelWidth != null;
        }

        /// <summary>
        /// Maximumum value of tectbox. The corresponding parameter value has to be smaller than this parameter.
        /// </summary>
        [PropertyOrder((int)DsStringTextBoxOrdering._12_Max)]
        [Category("Configuration")]
        [DefaultValue(DsStringTextBoxDefaults.Max)]
        public virtual string Max
        {
            get
            {
                return _Max;
            }
            set
            {
                // Ordinal comparison treats case and culture variants as different values. For
                // example, "kW" and "KW" both count as changes and raise the event.
                if (string.Equals(_Max, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._Max = value;
                this.OnPropertyChanged("Max");
            }
        }

        /// <summary>
        /// Minimum value of tectbox. The corresponding parameter value has to be larger than this parameter.
        /// </summary>
        [PropertyOrder((int)DsStringTextBoxOrdering._14_Min)]
        [Category("Configuration")]
        [DefaultValue(DsStringTextBoxDefaults.Min)]
        public virtual string Min
        {
            get
            {
                return _Min;
            }
            set
            {
                if (string.Equals(_Min, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._Min = value;
                this.OnPropertyChanged("Min");
            }
        }

        /// <summary>
        /// Translated unit. Appears after displayed value of textbox. This is used with current language.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public virtual string TranslatedUnit
        {
            get
            {
                // This is recomputed on every read and has no backing field. It follows the drive
                // language in effect at read time.
                return FetchTranslatedUnit();
            }
        }

        /// <summary>
        /// Unit. Appears after displayed value of textbox.
        /// </summary>
        [PropertyOrder((int)DsStringTextBoxOrdering._16_Unit)]
        [Category("Configuration")]
        [DefaultValue(DsStringTextBoxDefaults.Unit)]
        public virtual string Unit
        {
            get
            {
                return _Unit;
            }
            set
            {
                // TranslatedUnit is derived from _Unit, so a bound view showing the translated
                // text must be told it changed as well.
                if ((!string.Equals(_Unit, value, StringComparison.Ordinal)))
                {
                    this._Unit = value;
                    OnPropertyChanged("TranslatedUnit");
                    this.OnPropertyChanged("Unit");
                }
            }
        }

        /// <summary>
        /// Fetchs the unit with the current drive language.
        /// </summary>
        public virtual string FetchDriveLanguageUnitTranslation()
        {
            // If the provider returns nothing, or an item that is not an IParameterSourceItem, the
            // drive language gives no unit and an empty string is used instead.
            var providerParameterItem = DriveLanguageTranslationsProvider.GetParameterItem(DataBinding, (DriveLanguageEnum)CurrentDriveLanguageEnum) as IParameterSourceItem;
            return providerParameterItem != null ? providerParameterItem.Unit : string.Empty;
        }

        /// <summary>
        /// Fetchs the translated unit text with current language.
        /// </summary>
        public virtual string FetchTranslatedUnit()
        {
            // The translation is based on the raw _Unit field, not on the Unit property, so an
            // override of Unit has no effect here.
            return FetchTranslatedText(_Unit, FetchDriveLanguageUnitTranslation(), "Unit");
        }

        /// <summary>
        /// Updates the translated unit with new text.
        /// </summary>
        public virtual void UpdateTranslatedUnit(string translatedText, IWizardComponent owner)
        {
            // The field is passed by ref, so the helper writes the new text straight into _Unit.
            // This skips the Unit setter and therefore its own change events.
            UpdateTranslatedText(translatedText, ref this._Unit, "Unit", owner);
        }

        private string _Unit;
        private int? _InfoPanelWidth;
        private string _Max;
        private string _Min;
    }
}
