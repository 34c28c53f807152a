using System;
using System.ComponentModel;
using System.Xml.Serialization;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    /// <summary>
    /// Component configuration class for DS_BinaryTextBox. BinaryText components allow to {?displayEncoding:display as} text parameter and allows to show additional information (icon) with the option to perform actions (e.g. open a link) on mouse over by using {?IWizardDataContext#DataLink:drive data path access} or fixed value.
    /// %AUTOGEN%
    /// </summary>
    public class DsBinaryTextBoxConfig : LabeledComponentConfig
    {
        string _max;
        string _min;
        string _unit;
        int? _infoPanelWidth;

        #region Properties

        /// <summary>
        /// InfoPanelWidth has no DefaultValue attribute, so ShouldSerializeInfoPanelWidth alone
        /// decides whether it is written out.
        /// </summary>
        [Category(ConfigCategory)]
        [PropertyOrder(DsBinaryTextBoxOrdering._230_InfoPanelWidth)]
        public virtual int? InfoPanelWidth
        {
            get => _infoPanelWidth;
            set
            {
                // Object.Equals on the boxed nullable treats two nulls as equal, so setting null
                // when the value is already null raises no notification.
                if (Equals(_infoPanelWidth, value))
                    return;
                _infoPanelWidth = value;
                OnPropertyChanged(nameof(InfoPanelWidth));
            }
        }

        bool ShouldSerializeInfoPanelWidth()
		{
            // Only a width that has been set is written to XML; null stays out of the XML, while
            // zero is still written.
            return InfoPanelWidth != null;
        }

        /// <summary>
        /// Maximum allowed value.
        /// </summary>
        [Category(ConfigCategory)]
        [DefaultValue(DsBinaryTextBoxDefaults.Max)]
        [PropertyOrder(DsBinaryTextBoxOrdering._12_Max)]
        public virtual string Max
        {
            get => _max;
            set
            {
                // An ordinal comparison means any change in case or characters counts as a new
                // value and raises a notification.
                if (String.Equals(_max, value, StringComparison.Ordinal)) return;
                _max = value;
                OnPropertyChanged(nameof(Max));
            }
        }
        /// <summary>
        /// Minimum allowed value.
        /// </summary>
        [Category(ConfigCategory)]
        [DefaultValue(DsBinaryTextBoxDefaults.Min)]
        [PropertyOrder(DsBinaryTextBoxOrdering._14_Min)]
        public virtual string Min
        {
            get => _min;
            set
            {
                if (String.Equals(_min, value, StringComparison.Ordinal)) return;
                _min = value;
                OnPropertyChanged(nameof(Min));
            }
        }

        /// <summary>
        /// This is derived from Unit at every read, so it is kept out of XML and hidden from the
        /// property grid.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual string TranslatedUnit => FetchTranslatedUnit();

        /// <summary>
        /// Unit of the value to be used in UI. The parameter value will not be changed.
        /// Translation to the language in the current project can be set in the field next to text field.
        /// </summary>
        [Category(ConfigCategory)]
        [DefaultValue(DsBinaryTextBoxDefaults.Unit)]
        [PropertyOrder(DsBinaryTextBoxOrdering._16_Unit)]
        public virtual string Unit
        {
            get => _unit;
            set
            {
                if (String.Equals(_unit, value, StringComparison.Ordinal)) return;
                _unit = value;
                // TranslatedUnit depends on _unit, so it is announced along with Unit, before it,
                // to refresh bound displays.
                OnPropertyChanged(nameof(TranslatedUnit));
                OnPropertyChanged(nameof(Unit));
            }
        }
        #endregion

        #region Methods
        
        public virtual string FetchDriveLanguageUnitTranslation()
        {
            var driveLanguageParameter = DriveLanguageTranslationsProvider.GetParameterItem(DataBinding,
                        (DriveLanguageEnum) CurrentDriveLanguageEnum);
            // When the provider finds no parameter item for the DataBinding and the current drive
            // language, an empty string is returned instead of null.
            return driveLanguageParameter != null ? driveLanguageParameter.Unit : string.Empty;
        }

        public virtual string FetchTranslatedUnit()
        {
            // This passes the raw _unit field, not the Unit property, together with the
            // drive-language unit, and the name Unit to FetchTranslatedText.
            return FetchTranslatedText(_unit, FetchDriveLanguageUnitTranslation(), nameof(Unit));
        }

        public virtual void UpdateTranslatedUnit(string translatedText, DRAVEVIO.DriveStartup.WizardEngine.Api.IWizardComponent owner)
        {
            // The field is passed by reference so UpdateTranslatedText can change _unit directly;
            // that path bypasses the Unit setter and its change notifications.
            UpdateTranslatedText(translatedText, ref _unit, nameof(Unit), owner);
        }
        #endregion

        #region Ordering and Defaults
        /// <summary>
        /// Specifies the required explicit XML ordering of the elements for DsBinaryTextBoxConfig.
        /// </summary>
        #pragma warning disable 1591
        protected class DsBinaryTextBoxOrdering : LabeledComponentConfig
        {
            /// <summary>
            /// These numbers set the XML element order for this class: Max 12, Min 14, Unit 16, and
            /// InfoPanelWidth last at 230.
            /// </summary>
            public const int _12_Max = 12;
            public const int _14_Min = 14;
            public const int _16_Unit = 16;
            public const int _230_InfoPanelWidth = 230;
            
            public DsBinaryTextBoxOrdering()
            {
            }
        }
        #pragma warning restore 1591

        /// <summary>
        /// Specifies the default values for DsBinaryTextBoxConfig.
        /// </summary>
        #pragma warning disable 1591
        protected static class DsBinaryTextBoxDefaults
        {
            public const string Max = "";
            public const string Min = "";
            public const string Unit = "";
        }
        #pragma warning restore 1591
        #endregion
    }
}
