using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
 
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    /// <summary>
    /// Design-time settings of one wizard component: layout, texts, conditions, action lists and
    /// translations.
    /// </summary>
    public interface IComponentConfig : INotifyPropertyChanged, ICloneable
    {
        bool AddToReport { get; set; }

        AnchorStyles Anchor { get; set; }

        bool BlankLineAfter { get; set; }

        int Column { get; set; }

        int ColumnSpan { get; set; }

        string Comment { get; set; }
        /// <summary>
        /// The translations stored in Config.pkg for this component; the Translated properties
        /// below are resolved from these.
        /// </summary>
        List<ITranslationEntry> ConfigpkgTranslations { get; set; }

        /// <summary>
        /// The language currently chosen for Config.pkg texts, kept as an integer enum value.
        /// </summary>
        int CurrentConfigpkgLanguageEnum { get; }

        /// <summary>
        /// The drive language currently in use, kept separately from the Config.pkg language.
        /// </summary>
        int CurrentDriveLanguageEnum { get; }

        /// <summary>
        /// An empty binding is treated as the component not being tied to a configuration value.
        /// </summary>
        string DataBinding { get; set; }

        string DefaultValue { get; set; }

        string Description { get; set; }

        /// <summary>
        /// Only getters are exposed, so callers change the contents of this list and never replace
        /// it.
        /// </summary>
        List<ICondition> DisplayConditions { get; }

        string DisplayName { get; set; }

        DockStyle Dock { get; set; }

        IDriveLanguageTranslationsProvider DriveLanguageTranslationsProvider { get; set; }

        List<ICondition> EnableConditions { get; }

        /// <summary>
        /// Nullable dynamic value; null leaves the decision to the enable conditions or the
        /// default.
        /// </summary>
        DynamicProperty<bool?> enabled { get; set; }

        /// <summary>
        /// Null lets the layout choose the size instead of using a fixed height.
        /// </summary>
        int? Height { get; set; }

        string Id { get; set; }

        /// <summary>
        /// Absolute position; RelativeLocation, when set, positions relative to the parent.
        /// </summary>
        Point Location { get; set; }

        IDSLoggerManager LoggerManager { get; set; }

        Padding Margin { get; set; }

        /// <summary>
        /// Chooses whether the value is read from the drive, read once, written, or left static.
        /// </summary>
        ControlMode Mode { get; set; }

        /// <summary>
        /// Used in reporting to drop this component when it has no value.
        /// </summary>
        bool OmitIfEmpty { get; set; }

        List<IAction> OnApplyActions { get; }

        List<IAction> OnClickActions { get; }

        List<IAction> OnDisplayActions { get; }

        List<IAction> OnHideActions { get; }

        /// <summary>
        /// Unlike the other action lists, this one has no Actions suffix; IWizardComponent exposes
        /// it as OnInitializeActions.
        /// </summary>
        List<IAction> OnInitialize { get; }

        /// <summary>
        /// Delegate called to refresh the component; it can be replaced at run time.
        /// </summary>
        System.Action OnRefresh { get; set; }

        List<IAction> OnValueChangeActions { get; }
        bool PageBreakAfter { get; set; }

        /// <summary>
        /// Names of the properties that take part in translation.
        /// </summary>
        List<string> PropertiesIncludedInTranslation { get; }

        /// <summary>
        /// Delegate that pulls the current values from the drive into the component.
        /// </summary>
        System.Action ReadValuesFromDrive { get; set; }

        Point? RelativeLocation { get; set; }

        int Row { get; set; }

        int RowSpan { get; set; }

        string TranslatedDefaultValue { get; }

        string TranslatedDescription { get; }

        string TranslatedDisplayName { get; }

        /// <summary>
        /// Read-only here; the value is changed through SetControlType.
        /// </summary>
        string Type { get; }

        bool ValueRequired { get; set; }

        /// <summary>
        /// Null means visibility is not forced, so the display conditions decide.
        /// </summary>
        DynamicProperty<bool?> visible { get; set; }

        int? Width { get; set; }

        bool WriteDefault { get; set; }

        /// <summary>
        /// Returns a bool showing whether a translation was added or updated; ifTranslated controls
        /// how an existing entry is handled.
        /// </summary>
        bool AddOrUpdateTranslation(IWizardComponent component, string translation, string translationId, string languageId, bool ifTranslated);

        /// <summary>
        /// Same as the overload above, but with no explicit translation text.
        /// </summary>
        bool AddOrUpdateTranslation(IWizardComponent component, string translationId, string languageId, bool ifTranslated);

        /// <summary>
        /// Ends the config's lifetime; do not use it again after this call.
        /// </summary>
        void Destroy();
        /// <summary>
        /// Reads the Default value label translated to current Config.pkg Language
        /// </summary>
        /// <returns>The text of the Label translated to current Config.pkg Language</returns>
        string FetchTranslatedDefaultValue();

        /// <summary>
        /// Reads the Description translated to current Config.pkg Language
        /// </summary>
        /// <returns>The text of the Description translated to current Config.pkg Language</returns>
        string FetchTranslatedDescription();

        /// <summary>
        /// Reads the Label translated to current Config.pkg Language
        /// </summary>
        /// <returns>The text of the Label translated to current Config.pkg Language</returns>
        string FetchTranslatedDisplayName();

        /// <summary>
        /// Reads the enable description translated to current Config.pkg Language
        /// </summary>
        /// <returns>The text of the Label to enable translated to current Config language</returns>
        string FetchTranslatedToEnableDescription(string englishToEnableDescription);

        /// <summary>
        /// Gets the component translation.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="translationId">The translation identifier.</param>
        /// <param name="languageId">The language identifier.</param>
        /// <returns></returns>
        ITranslationEntry GetComponentTranslation(IWizardComponent component, string translationId, string languageId);

        /// <summary>
        /// Determines whether [is exists translation for default value and current configpkg language].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is exists translation for default value and current configpkg language]; otherwise, <c>false</c>.
        /// </returns>
        bool IsExistsTranslationForDefaultValueAndCurrentConfigpkgLanguage();
        
        /// <summary>
        /// Determines whether [is exists translation for description and current configpkg language].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is exists translation for description and current configpkg language]; otherwise, <c>false</c>.
        /// </returns>
        bool IsExistsTranslationForDescriptionAndCurrentConfigpkgLanguage();

        /// <summary>
        /// Determines whether [is exists translation for display name and current configpkg language].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is exists translation for display name and current configpkg language]; otherwise, <c>false</c>.
        /// </returns>
        bool IsExistsTranslationForDisplayNameAndCurrentConfigpkgLanguage();

        /// <summary>
        /// Called when the Config.pkg language changes, so the translated texts can be fetched
        /// again.
        /// </summary>
        void OnConfigpkgLanguageChanged(int languageEnum);

        /// <summary>
        /// Called when the drive language changes; this is separate from the Config.pkg language.
        /// </summary>
        void OnDriveLanguageChanged(int languageEnum);
        /// <summary>
        /// Sets the Type
        /// </summary>
        /// <param name="componentType">One of the following control types: 
        /// Texbox, Label, Combobox, Radiobutton, Checkbox, Button</param>
        void SetControlType(string componentType);
        /// <summary>
        /// Updates the translated default value.
        /// </summary>
        /// <param name="translatedText">The translated text.</param>
        void UpdateTranslatedDefaultValue(string translatedText, IWizardComponent owner);


        /// <summary>
        /// Updates the translated description.
        /// </summary>
        /// <param name="translatedText">The translated text.</param>
        void UpdateTranslatedDescription(string translatedText, IWizardComponent owner);

        /// <summary>
        /// Updates the translated label.
        /// </summary>
        /// <param name="translatedText">The translated text.</param>
        void UpdateTranslatedDisplayName(string translatedText, IWizardComponent owner);

        /// <summary>
        /// Hides ICloneable.Clone so the config has its own clone member; callers still have to
        /// cast the result.
        /// </summary>
        new object Clone();
    }
}
