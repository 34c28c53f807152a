/*
 * Defines a wizard element that owns a WinForms Control and sits in a tree with a ParentComponent
 * and a ParentStep. It carries a string Value with a ValueType and a value meaning, plus a
 * ConfigurationItem and an IConfiguration. Display and enable conditions and several action lists
 * are held on the component, and some of them have matching Run methods. Translated display name,
 * description and default value sit beside their plain forms, with callbacks for changes to the
 * application, config package and drive languages.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.Model.Configuration;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Packaging;
 
namespace DRAVEVIO.DriveStartup.WizardEngine.Api
{
    public interface IWizardComponent: IDisposable
    {
        /// <summary>
        /// These are plain EventHandler events, so listeners get no payload and must re-read the
        /// property they track.
        /// </summary>
        event EventHandler EnabledChanged;
        event EventHandler TranslatedTextsChanged;
        event EventHandler ValueChanged;

        event EventHandler VisbleChanged;

        /// <summary>
        /// There is no setter, but ICollection is mutable, so callers can still add or remove
        /// children through this reference.
        /// </summary>
        ICollection<IWizardComponent> ChildComponents { get; }

        bool ClearValueAfterDisconnect { get; }

        /// <summary>
        /// Integer grid placement, paired with Row and RowSpan below.
        /// </summary>
        int Column { get; set; }

        int ColumnSpan { get; set; }

        string Comment { get; set; }

        IComponentConfig Config { get; }

        IConfiguration Configuration { get; }

        ConfigurationItem ConfigurationItem { get; }

        IWizardContext Context { get; set; }

        Control Control { get; }

        /// <summary>
        /// Languages are plain ints, matching the int passed to OnConfigpkgLanguageChanged and
        /// OnDriveLanguageChanged.
        /// </summary>
        int CurrentConfigpkgLanguageEnum { get; }

        int CurrentDriveLanguageEnum { get; }

        string DataBinding { get; }

        string DefaultValue { get; set; }

        string Description { get; set; }

        /// <summary>
        /// The condition and action lists are returned as List instances, so callers edit them in
        /// place instead of replacing them.
        /// </summary>
        List<ICondition> DisplayConditions { get; }

        string DisplayName { get; set; }

        List<ICondition> EnableConditions { get; }

        bool Enabled { get; set; }

        IExpressionEvaluator ExpressionEvalutor { get; }

        string Identyfier { get; set; }

        /// <summary>
        /// These state flags are read-only here; only Enabled, Visible and IsDesignMode can be set
        /// through this contract.
        /// </summary>
        bool IsConnected { get; }

        bool IsControlCreated { get; }

        bool IsDataBound { get; }

        bool IsDesignMode { get; set; }

        bool IsDestroyed { get; }

        bool IsDisplayed { get; }

        bool IsDriveBound { get; }

        ControlMode Mode { get; set; }

        List<IAction> OnApplyActions { get; }

        List<IAction> OnClickActions { get; }

        List<IAction> OnDisplayActions { get; }

        List<IAction> OnHideActions { get; }

        List<IAction> OnInitializeActions { get; }

        List<IAction> OnValueChangeActions { get; }

        IPackage Package { get; set; }

        IWizardComponent ParentComponent { get; set; }

        IWizardStep ParentStep { get; set; }

        int Row { get; set; }

        int RowSpan { get; set; }

        string TranslatedDefaultValue { get; set; }

        string TranslatedDescription { get; set; }

        string TranslatedDisplayName { get; set; }

        bool UseValueInCFRTable { get; }

        string Value { get; set; }

        string ValueMeaning { get; }

        bool ValueRequired { get; set; }

        ConfigurationItemValueType ValueType { get; }

        bool Visible { get; set; }
        bool WriteDefault { get; set; }

        void AddControl(IWizardComponent component);

        void ChildComponentAdded(IWizardComponent component);

        /// <summary>
        /// Returns an IWizardComponent directly; the interface does not extend ICloneable.
        /// </summary>
        IWizardComponent Clone();

        void Connect(IWizardContext context);

        /// <summary>
        /// Turns a FormattedValue into the string form the control uses.
        /// </summary>
        string ConvertValueToControlFormatValue(FormattedValue value);

        Control CreateControl();

        ConfigurationItemInfo CreateTranslatedConfigurationItemInfo();

        void Display();

        void ExecutePythonMethods();

        /// <summary>
        /// Two entry points are declared: one for this component alone and one named for recursing
        /// through it.
        /// </summary>
        void ExecutePythonMethodsRecursively();

        string FetchTranslatedDefaultValue();

        string FetchTranslatedDescription();

        string FetchTranslatedDisplayName();

        void FillDriveLanguageTranslations(IDriveLanguageTranslationsProvider driveLanguageTranslationsProvider);

        void Hide();

        void InitializeComponentForStepLoading();

        bool IsFilledIn();

        bool IsWritingToProject();

        bool MustBeFilled();

        void OnApplicationLanguageChanged();

        void OnConfigpkgLanguageChanged(int languageEnum);

        void OnDriveLanguageChanged(int languageEnum);

        void PrepareEvaluation(IExpressionEvaluator evaluator);

        void Refresh();

        void RefreshTranslatedTexts();

        void RunDisplayConditions();

        void RunEnableConditions();

        /// <summary>
        /// This is the only Run method that returns a bool; the display and initialize runners
        /// return void.
        /// </summary>
        bool RunOnApplyActions();

        void RunOnDisplayActions();

        void RunOnInitializeActions();

        /// <summary>
        /// Takes a whole ConfigurationItem, unlike the Value setter, which takes a string.
        /// </summary>
        void SetValue(ConfigurationItem item);

        string ToString();

        /// <summary>
        /// The two builders each map a raw value string to a meaning string, one plain and one
        /// translated.
        /// </summary>
        string TranslatedValueMeaningBuilder(string val);

        void UpdateDynamicProperties();

        /// <summary>
        /// These updaters take only the text, while the IComponentConfig counterparts also take the
        /// owning component.
        /// </summary>
        void UpdateTranslatedDefaultValue(string translatedText);

        void UpdateTranslatedDescription(string translatedText);

        void UpdateTranslatedDisplayName(string translatedText);

        string ValueMeaningBuilder(string val);
    }
}
