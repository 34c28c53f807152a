/*
 * Holds the designer-editable settings of a numeric text box: a nullable info panel width, minimum
 * and maximum bounds kept as strings, and a unit label. Each setter compares the new value with
 * the stored one and raises a change notification only when they differ. TranslatedUnit is not
 * stored. Each read passes the configured Unit and the unit that the drive-language provider
 * returns for the bound parameter to the inherited FetchTranslatedText helper.
 * UpdateTranslatedUnit writes an edited translation back through an inherited helper that gets the
 * unit field by reference.
 */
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
    public class DsNumericTextBoxConfig : LabeledComponentConfig
    {
        /// <summary>
        /// An empty Max, Min or Unit equals its DefaultValue, so XML serialization treats it as the
        /// default and leaves it out.
        /// </summary>
        protected static class DsNumericTextBoxDefaults
        {
            public const string Max = "";
            public const string Min = "";
            public const string Unit = "";
        }

        /// <summary>
        /// These constants set where each property appears in the editor. The values 12, 14 and 16
        /// put Max, Min and Unit in that order, and 230 puts InfoPanelWidth after them.
        /// </summary>
        protected class DsNumericTextBoxOrdering : LabeledComponentConfig.LabeledComponentOrdering
        {
            public const int _12_Max = 12;
            public const int _14_Min = 14;
            public const int _16_Unit = 16;
            public const int _230_InfoPanelWidth = 230;
        }

        /// <summary>
        /// Width of InfoPanel
        /// </summary>
        [PropertyOrder((int)DsNumericTextBoxOrdering._230_InfoPanelWidth)]
        [Category("Configuration")]
        public virtual int? InfoPanelWidth
        {
            get
            {
                return this._InfoPanelWidth;
            }
            set
            {
                if (this._InfoPanelWidth != value)
                {
                    this._InfoPanelWidth = value;
                    this.OnPropertyChanged("InfoPanelWidth");
                }
            }
        }

        /// <summary>
        /// InfoPanelWidth has no DefaultValue. The serializer finds this method by its name and
        /// skips the property while it is null.
        /// </summary>
        private bool ShouldSerializeInfoPanelWidth()
        {
            return this.InfoPanelWidth != null;
        }


        /// <summary>
        /// Maximumum value of tectbox. The corresponding parameter value has to be smaller than this parameter.
        /// </summary>
        [PropertyOrder((int)DsNumericTextBoxOrdering._12_Max)]
        [Category("Configuration")]
        [DefaultValue(DsNumericTextBoxDefaults.Max)]
        public virtual string Max
        {
            get { return this._Max; }
            set
            {
                // The comparison is ordinal, so null and "" count as different values, and
                // changing one to the other raises a notification.
                if (!string.Equals(this._Max, value, StringComparison.Ordinal))
                {
                    this._Max = value;
                    this.OnPropertyChanged("Max");
                }
            }
        }

        /// <summary>
        /// Minimum value of tectbox. The corresponding parameter value has to be larger than this parameter.
        /// </summary>
        [PropertyOrder((int)DsNumericTextBoxOrdering._14_Min)]
        [Category("Configuration")]
        [DefaultValue(DsNumericTextBoxDefaults.Min)]
        public virtual string Min
        {
            get { return this._Min; }
            set
            {
                if (!string.Equals(this._Min, value, StringComparison.Ordinal))
                {
                    this._Min = value;
                    this.OnPropertyChanged("Min");
                }
            }
        }

        /// <summary>
        /// Translated unit. Appears after displayed value of textbox. This is used with current language.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public virtual string TranslatedUnit
        {
            // The value is computed again on each read. It is excluded from XML and hidden from
            // the property grid because it derives from Unit.
            get { return this.FetchTranslatedUnit(); }
        }

        /// <summary>
        /// Unit. Appears after displayed value of textbox.
        /// </summary>
        [PropertyOrder((int)DsNumericTextBoxOrdering._16_Unit)]
        [Category("Configuration")]
        [DefaultValue(DsNumericTextBoxDefaults.Unit)]
        public virtual string Unit
        {
            get { return _Unit; }
            set
            {
                if (!string.Equals(this._Unit, value, StringComparison.Ordinal))
                {
                    this._Unit = value;
                    // TranslatedUnit has no setter, so bindings to it are refreshed only when this
                    // class raises its name here.
                    this.OnPropertyChanged("TranslatedUnit");
                    this.OnPropertyChanged("Unit");
                }
            }
        }

        /// <summary>
        /// Fetchs the unit with the current drive language.
        /// </summary>
        public virtual string FetchDriveLanguageUnitTranslation()
        {
            // If no item is found, or the item is not an IParameterSourceItem, the as cast yields
            // null and the method returns an empty string.
            var providerParameterItem = this.DriveLanguageTranslationsProvider.GetParameterItem(this.DataBinding, (DriveLanguageEnum)this.CurrentDriveLanguageEnum)
                as IParameterSourceItem;
            return providerParameterItem != null ? providerParameterItem.Unit : string.Empty;
        }

        /// <summary>
        /// Fetchs the translated unit text with current language.
        /// </summary>
        public virtual string FetchTranslatedUnit()
        {
            return this.FetchTranslatedText(this.Unit, this.FetchDriveLanguageUnitTranslation(), "Unit");
        }

        /// <summary>
        /// Updates the translated unit with new text.
        /// </summary>
        public virtual void UpdateTranslatedUnit(string translatedText, IWizardComponent owner)
        {
            // Passing _Unit by ref lets the helper assign the field directly. That write bypasses
            // the Unit setter, so the setter's notifications do not fire for it.
            this.UpdateTranslatedText(translatedText, ref this._Unit, "Unit", owner);
        }


        private string _Min;
        private string _Max;
        /// <summary>
        /// Null means no width is configured, and the value is then not serialized.
        /// </summary>
        private int? _InfoPanelWidth;
        private string _Unit;
    }
}
