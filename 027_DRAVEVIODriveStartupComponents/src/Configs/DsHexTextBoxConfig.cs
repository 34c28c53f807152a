/*
 * Holds the settings for a hex text box: a unit, minimum and maximum as strings, and an optional
 * info panel width. Each setter raises change notifications only when the value really changes.
 * The unit shown to the user is resolved through the base translation lookup. That lookup is given
 * the stored unit plus a drive-language unit taken from the parameter named by DataBinding.
 * UpdateTranslatedUnit writes back through the base helper, which receives the unit field by
 * reference.
 */
using System;
using System.ComponentModel;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using System.Xml.Serialization;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class DsHexTextBoxConfig : LabeledComponentConfig
    {
        private string _unit;
        private string _max, _min;

        private int? _infoPanelWidth;

        #region Common

        /// <summary>
        /// Gets or sets Unit.
        /// </summary>
        [Category("Configuration")]
        [DefaultValue(DsHexTextBoxDefaults.Unit)]
        [PropertyOrder(DsHexTextBoxOrdering._16_Unit)]
        public virtual string Unit
        {
            get => _unit;
            set
            {
                // The comparison is ordinal, so a change in case counts as a change, and switching
                // between null and "" also raises notifications.
                if (string.Equals(_unit, value, StringComparison.Ordinal))
                {
                    return;
                }

                _unit = value;

                // TranslatedUnit is recomputed from _unit on every read, so it is notified only
                // after the field has been updated.
                OnPropertyChanged(nameof(TranslatedUnit));
                OnPropertyChanged(nameof(Unit));
            }
        }

        /// <summary>
        /// Gets or sets Max.
        /// </summary>
        [Category("Configuration")]
        [PropertyOrder(DsHexTextBoxOrdering._12_Max)]
        [DefaultValue(DsHexTextBoxDefaults.Max)]
        public virtual string Max
        {
            get => _max;
            set
            {
                if (string.Equals(_max, value, StringComparison.Ordinal))
                {
                    return;
                }

                _max = value;

                OnPropertyChanged(nameof(Max));
            }
        }

        /// <summary>
        /// Gets or sets Min.
        /// </summary>
        [Category("Configuration")]
        [PropertyOrder(DsHexTextBoxOrdering._14_Min)]
        [DefaultValue(DsHexTextBoxDefaults.Min)]
        public virtual string Min
        {
            get => _min;
            set
            {
                if (string.Equals(_min, value, StringComparison.Ordinal))
                {
                    return;
                }

                _min = value;

                OnPropertyChanged(nameof(Min));
            }
        }

        /// <summary>
        /// A gettable only property.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual string TranslatedUnit => (string)FetchTranslatedUnit();

        /// <summary>
        /// This panel's width.
        /// </summary>
        [PropertyOrder(DsHexTextBoxOrdering._230_InfoPanelWidth)]
        [Category("Configuration")]
        public virtual int? InfoPanelWidth
        {
            get => _infoPanelWidth;
            set
            {
                // This is a lifted nullable comparison, so null equals null but null versus 0
                // differs, and clearing the width to null still notifies.
                if (_infoPanelWidth == value)
                {
                    return;
                }

                _infoPanelWidth = value;

                OnPropertyChanged(nameof(InfoPanelWidth));
            }
        }

        /// <summary>
        /// InfoPanelWidth is left out of serialization only while it is null, and there is no
        /// DefaultValue attribute, so any set value, including 0, is stored.
        /// </summary>
        bool ShouldSerializeInfoPanelWidth()
        {
            return InfoPanelWidth.HasValue;
        }

        #endregion

        #region Parameters

        /// <summary>
        /// Gets the DriveLanguage Unit string to be displayed on the label
        /// </summary>
        /// <returns>Unit string</returns>
        public virtual string FetchDriveLanguageUnitTranslation()
        {
            // Looks up the bound parameter's entry for the current drive language, after casting
            // CurrentDriveLanguageEnum to DriveLanguageEnum.
            var parameterSourceItem = DriveLanguageTranslationsProvider.GetParameterItem(DataBinding, (DriveLanguageEnum)CurrentDriveLanguageEnum);
            if (parameterSourceItem != null)
            {
                return parameterSourceItem.Unit;
            }

            // When no parameter entry is found, this returns an empty string rather than null.
            return string.Empty;
        }
        #endregion

        #region Translations

        /// <summary>
        /// Fetches the <see cref="TranslatedUnit"/> from localization file using <see cref="ComponentConfig.FetchTranslatedText(string,string,string)"/> method.
        /// </summary>
        public virtual string FetchTranslatedUnit()
        {
            // Nothing is cached here, so each read of TranslatedUnit reflects the current binding,
            // language and raw unit.
            return (string)FetchTranslatedText(_unit, FetchDriveLanguageUnitTranslation(), nameof(Unit) );
        }

        /// <summary>
        /// Updates the <see cref="TranslatedUnit"/> in <see cref="ComponentConfig.StringTranslations"/> using <see cref="ComponentConfig.UpdateTranslatedText(string,string,System.Func{string,string},IWizardComponent)"/> method.
        /// </summary>
        /// <param name="translatedText">New settable text.</param>
        /// <param name="owner">Component associated with settable text.</param>
        public virtual void UpdateTranslatedUnit(string translatedText, IWizardComponent owner)
        {
            // Passing _unit by ref lets the base helper assign the field directly, bypassing the
            // Unit setter and its equality check.
            UpdateTranslatedText(translatedText, ref _unit, nameof(Unit), owner);
        }

        #endregion

        #region DsHexTextBoxOrdering

        protected class DsHexTextBoxOrdering : LabeledComponentOrdering
        {
            #region Common

            /// <summary>
            /// These values sort the grid entries as Max (12), Min (14), Unit (16), with
            /// InfoPanelWidth (230) after them.
            /// </summary>
            public const int _12_Max = 12;
            public const int _14_Min = 14;
            public const int _16_Unit = 16;
            public const int _230_InfoPanelWidth = 230;

            #endregion
        }

        #endregion

        #region DsHexTextBoxDefaults

        protected static class DsHexTextBoxDefaults
        {
            /// <summary>
            /// These empty defaults match the DefaultValue attributes, but the backing fields start
            /// as null, which does not equal "".
            /// </summary>
            public const string Unit = "";
            public const string Max = "";
            public const string Min = "";
        }

        #endregion
    }
}
