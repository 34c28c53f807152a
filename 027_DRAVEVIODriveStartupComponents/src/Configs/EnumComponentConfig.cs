/*
 * Configuration for a labeled wizard component whose value is picked from a list of enum values.
 * The list lives in a collection dynamic property, set directly or filled by evaluating an
 * expression of tuples, and a change to its value is relayed as a property-changed notification on
 * the config. Each read of TranslatedPossibleValues rebuilds the list: English entries are keyed
 * "VALUE_{value}", then looked up in configpkg translations, then in the drive-language parameter
 * item, falling back to English. AddOrUpdateTranslation expands the possible values into one
 * translation entry per value.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    [System.Serializable]
    public class EnumComponentConfig : LabeledComponentConfig
    {
        /// <summary>
        /// Built as the private expression-aware subtype in the constructor and replaced by Clone;
        /// the getter below exposes it without a setter.
        /// </summary>
        private CollectionDynamicProperty<List<EnumValue>> possibleValues;

        public EnumComponentConfig()
        {
            possibleValues = new EnumValuesDynamicProperty();
            // Relays changes of the list's Value to listeners of the config through
            // OnPossibleValuesPropertyChanged.
            possibleValues.PropertyChanged += OnPossibleValuesPropertyChanged;
        }

        [Category("Configuration")]
        [TypeConverter(typeof(DynamicPropertyConverter))]
        [PropertyOrder(20)]
        public virtual CollectionDynamicProperty<List<EnumValue>> PossibleValues
        {
            get
            {
                return possibleValues;
            }
        }

        /// <summary>
        /// Gets the possible values translated to the current
        /// configpkg or drive language.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public virtual CollectionDynamicProperty<List<EnumValue>> TranslatedPossibleValues
        {
            get
            {
                return FetchTranslatedPossibleValues();
            }
        }

        /// <summary>
        /// Adds or updates the translation.
        /// </summary>
        /// <param name="component">The wizard component.</param>
        /// <param name="translationId">The translation ID.</param>
        /// <param name="languageId">The language ID.</param>
        /// <param name="ifTranslated">if set to <c>true</c> [if translated].</param>
        public override bool AddOrUpdateTranslation(IWizardComponent component, string translationId, string languageId, bool ifTranslated)
        {
            // Property names are matched ignoring case, so "possiblevalues" resolves to
            // PossibleValues; an unknown id returns false.
            PropertyDescriptor propertyDescr = TypeDescriptor.GetProperties(this).Find(translationId, true);
            if (propertyDescr == null)
            {
                return false;
            }

            object output = propertyDescr.GetValue(this);
            if (output == null)
            {
                return false;
            }
            else if (output == this.PossibleValues)
            {
                foreach (EnumValue value in PossibleValues.Value)
                {
                    // For example, an entry with Value "3" is registered under "VALUE_3", with its
                    // Name passed as the text; the same key format is used by
                    // FetchTranslatedPossibleValues.
                    string translationValueId = string.Format("VALUE_{0}", value.Value);
                    AddOrUpdateTranslation(component, value.Name, translationValueId, languageId, ifTranslated);
                }
                return true;
            }

            return base.AddOrUpdateTranslation(component, translationId, languageId, ifTranslated);
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        public override object Clone()
        {
            EnumComponentConfig config = (EnumComponentConfig)base.Clone();
            // The clone gets the result of PossibleValues.Clone() in place of whatever base.Clone
            // left in the field.
            config.possibleValues = (CollectionDynamicProperty<List<EnumValue>>)PossibleValues.Clone();

            return config;
        }

        #region Drive Language enums value translations operator

        /// <summary>
        /// Gets the configpkg possible values translation collection.
        /// </summary>
        /// <param name="valueId">The value enum identifier.</param>
        public virtual IEnumerable<EnumValue> FetchDriveLanguagePossibleValuesTranslatedCollection(string valueId)
        {
            // The lookup uses the parameter bound through DataBinding in the current drive
            // language and returns that parameter's whole value list.
            IParameterSourceItem paramSourceItem =
                DriveLanguageTranslationsProvider.GetParameterItem(DataBinding, (DriveLanguageEnum)CurrentDriveLanguageEnum);
            if (paramSourceItem != null && paramSourceItem.PossibleValues != null)
            {
                return paramSourceItem.PossibleValues;
            }
            // An empty list makes FetchDriveLanguagePossibleValueTranslation return null, which
            // ExtractTranslatedValue treats as no drive translation.
            return new List<EnumValue>();
        }

        public virtual EnumValue FetchDriveLanguagePossibleValueTranslation(string valueId)
        {
            // Null entries are skipped and Value must match exactly, with case-sensitive ordinal
            // comparison.
            return FetchDriveLanguagePossibleValuesTranslatedCollection(valueId)
                .FirstOrDefault(q => q != null && string.Equals(q.Value, valueId));
        }

        /// <summary>
        /// Fetches the language possible values translations collection.
        /// </summary>
        public virtual CollectionDynamicProperty<List<EnumValue>> FetchTranslatedPossibleValues()
        {
            Dictionary<string, EnumValue> englishValuesCollection = new Dictionary<string, EnumValue>();
            foreach (var englishValue in PossibleValues.Value)
            {
                try
                {
                    // Dictionary.Add throws on a repeated key, so only the first entry per value
                    // is kept; e.g. two entries with Value "1" keep the first and log "VALUE_1"
                    // for the second.
                    englishValuesCollection.Add(string.Format("VALUE_{0}", englishValue.Value), englishValue);
                }
                catch (System.ArgumentException ex)
                {
                    string key = string.Format("VALUE_{0}", englishValue.Value);
                    // The duplicate is dropped after logging; nothing is logged when LoggerManager
                    // is null.
                    LoggerManager?.LogError("Duplicate or corrupted possible Values for enum " + ex.Message +
                        " DUPLICATE_KEY: " + key + " StackTrace: " + ex.StackTrace);
                }
            }

            CollectionDynamicProperty<List<EnumValue>> allTranslationsCollection = new CollectionDynamicProperty<List<EnumValue>>();
            // The result is assigned through ValueAsObject on a new property, so the returned
            // object is separate from PossibleValues.
            allTranslationsCollection.ValueAsObject = FetchTranslatedCollection(englishValuesCollection);

            return allTranslationsCollection;
        }

        /// <summary>
        /// Updates the translated possible values.
        /// </summary>
        /// <param name="translatedPossibleValues">The translated possible values.</param>
        public virtual void UpdateTranslatedPossibleValues(CollectionDynamicProperty<List<EnumValue>> translatedPossibleValues) { }
        #endregion

        /// <summary>
        /// Fetches the translated collection.
        /// </summary>
        /// <param name="englishValuesCollection">The english values collection.</param>
        protected virtual List<EnumValue> FetchTranslatedCollection(Dictionary<string, EnumValue> englishValuesCollection)
        {
            // When both the configpkg and drive languages are English, no lookups are done and the
            // English entries are returned as they are.
            if (CurrentConfigpkgLanguageEnum != (int)ConfigpkgLanguageEnum.English ||
                CurrentDriveLanguageEnum != (int)DriveLanguageEnum.English)
            {
                List<EnumValue> translatedCollection = new List<EnumValue>();
                foreach (string key in englishValuesCollection.Keys)
                {
                    var englishValue = englishValuesCollection[key];
                    var translatedValue = ExtractTranslatedValue(englishValue, FetchDriveLanguagePossibleValueTranslation(englishValue.Value), key);
                    // Results whose Value is null or whitespace are left out of the translated
                    // list.
                    if (translatedValue != null && !string.IsNullOrWhiteSpace(translatedValue.Value))
                    {
                        translatedCollection.Add(translatedValue);
                    }
                }
                // If no entry survives, the full English list is returned rather than an empty
                // one.
                if (translatedCollection.Count > 0)
                {
                    return translatedCollection;
                }
            }

            return englishValuesCollection.Values.ToList();
        }

        private EnumValue ExtractTranslatedValue(EnumValue englishValue,
            EnumValue languageValue, string key)
        {
            // Configpkg translations take precedence: the first entry whose id equals the
            // "VALUE_x" key and whose language is the current configpkg language is used, if it is
            // not blank.
            if (CurrentConfigpkgLanguageEnum != (int)ConfigpkgLanguageEnum.English)
            {
                string translationValue = ConfigpkgTranslations
                    .Where(q => string.Equals(q.TranslationId, key)
                                && q.LanguageEnum == CurrentConfigpkgLanguageEnum)
                    .Select(q => q.Value)
                    .FirstOrDefault();

                if (!string.IsNullOrWhiteSpace(translationValue))
                {
                    // Keeps the English Value as the identifier and uses the translated text as
                    // the name.
                    return new EnumValue(englishValue.Value, translationValue);
                }
            }

            //
            // If missing translation in config.pkg localization, then
            // try to search into the drive language localization
            //
            if (CurrentDriveLanguageEnum == (int)DriveLanguageEnum.English)
            {
                return englishValue;
            }

            //
            // If missing translation into the drive language,
            // then return the english value
            //
            if (languageValue == null)
            {
                return englishValue;
            }
            else
            {
                return languageValue;
            }
        }

        private void OnPossibleValuesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes of Value are relayed; other property names from the inner property are
            // ignored.
            if (e.PropertyName == "Value")
            {
                // Passes an empty property name rather than a specific one.
                SendPropertyChangedNotification("");
            }
        }

        private bool HasPossibleValuesExpression()
        {
            // True only when no value is set but an expression is present, i.e. the list must come
            // from evaluation.
            return !PossibleValues.HasValue && !string.IsNullOrEmpty(PossibleValues.Expression);
        }

        protected class EnumComponentOrdering : LabeledComponentOrdering
        {
            /// <summary>
            /// Same order number as the PossibleValues PropertyOrder attribute.
            /// </summary>
            public const int _20_PossibleValues = 20;
        }

        [System.Serializable]
        private class EnumValuesDynamicProperty : CollectionDynamicProperty<List<EnumValue>>
        {
            /// <summary>
            /// Updates the collection.
            /// </summary>
            /// <param name="evaluator">The evaluator.</param>
            public override void Update(IExpressionEvaluator evaluator)
            {
                // The expression must evaluate to a list whose items are themselves lists
                // (tuples).
                System.Collections.IList tuples = evaluator.EvalSafe<System.Collections.IList>(Expression);
                // With no result or no list-shaped items, the current value is left unchanged and
                // no notification is sent.
                if (tuples == null || !tuples.OfType<IList<object>>().Any())
                {
                    return;
                }

                // Only the first element of each tuple is used, converted with ToString and
                // parsed; e.g. [["1"], [], ["2"]] gives entries parsed from "1" and "2", and the
                // empty tuple is skipped.
                m_value = (from tuple
                            in tuples.OfType<IList<object>>()
                            where tuple.Count > 0
                            select EnumValue.Parse(tuple[0].ToString()))
                           .Where(x => x != null).ToList();

                // Raising "Value" triggers the outer config's handler, which then notifies its own
                // listeners.
                SendPropertyChangedNotification("Value");
            }
        }
    }
}
