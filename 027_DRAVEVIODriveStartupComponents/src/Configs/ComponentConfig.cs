/*
 * Holds the editable settings of one wizard component: its identity, data binding, texts, layout,
 * enabled and visible state, report-printing flags, and the condition and action lists for
 * display, hide, click, apply, initialize and value-change. Most property setters compare the new
 * value with the stored one and raise PropertyChanged only when it differs; the text setters also
 * announce the matching Translated* property. Translated texts are worked out on every read, from
 * the package translation list first, then an optional drive-language provider, then the base
 * text. Which of these wins depends on the language values set through OnConfigpkgLanguageChanged
 * and OnDriveLanguageChanged. Entries are written through AddOrUpdateTranslation and the
 * UpdateTranslated* methods, while Clone copies the lists and Destroy empties them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using DRAVEVIO.DriveStartup.Components;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLangauge;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using Core.Lib.Extensions;

// ReSharper disable once CheckNamespace
namespace DRAVEVIO.DriveStartup.Components.Configs
{
    /// <summary>
    /// The Browsable, Category, PropertyOrder and Editor attributes decide how a property grid
    /// shows each member. XmlIgnore and the Xml array and attribute markers, together with the
    /// ShouldSerialize methods, report which values are written out or differ from their defaults.
    /// </summary>
    public class ComponentConfig : IComponentConfig, INotifyPropertyChanged, ICloneable
    {
        #region Constants

        /// <summary>
        /// EditorAttribute accepts these assembly-qualified type names as strings and resolves them
        /// only when an editor is asked for. ActionEditorType is used by every action list below.
        /// </summary>
        public const string ActionEditorType = "DRAVEVIO.DriveStartup.StepDesigner.Editors.ActionsCollectionEditor, " +
                                               "DRAVEVIO.DriveStartup.StepDesigner.Editors";
        public const string CodeEditorType = "DRAVEVIO.DriveStartup.StepDesigner.Editors.CodeEditor, DRAVEVIO.DriveStartup.StepDesigner.Editors";
        /// <summary>
        /// Category names group properties in a property grid. ConfigCategory holds most settings,
        /// ConditionAndActionsCategory holds the condition and action lists, and
        /// DCWizardPrintingCategory holds the report flags.
        /// </summary>
        public const string ConditionAndActionsCategory = "Conditions and Actions";
        /// <summary>
        /// Used as the editor for both DisplayConditions and EnableConditions.
        /// </summary>
        public const string ConditionEditorType = "DRAVEVIO.DriveStartup.StepDesigner.Editors.ConditionsCollectionEditor, " +
                                                  "DRAVEVIO.DriveStartup.StepDesigner.Editors";
        public const string ConfigCategory = "Configuration";
        public const string DCWizardCategory = "DC Wizard Configuration";
        public const string DCWizardPrintingCategory = "DC Wizard Printing";
        /// <summary>
        /// Used as the editor for the ConfigpkgTranslations list.
        /// </summary>
        public const string TranslationsEditorType = "DRAVEVIO.DriveStartup.StepDesigner.Editors.TranslationsCollectionEditor, " +
                                                     "DRAVEVIO.DriveStartup.StepDesigner.Editors";

        #endregion


        /// <summary>
        /// Initial values for the backing fields. Several of them must agree with the DefaultValue
        /// attributes and ShouldSerialize checks on the properties, so changing one here without
        /// the others makes them report different defaults.
        /// </summary>
        protected static class ComponentDefaults
        {
            #region Constants

            public const bool AllowEdit = false;
            public const bool AllowEditComments = false;
            public const AnchorStyles Anchor = AnchorStyles.Left | AnchorStyles.Top;
            public const int Column = -1;
            public const int ColumnSpan = 1;
            public const string DateFormat = "dd.MM.yyyy";
            public const DateTimePickerFormat DatePickerFormat = DateTimePickerFormat.Custom;
            public const DockStyle Dock = DockStyle.None;
            public const bool Masked = false;
            public const ControlMode Mode = ControlMode.Write;
            public const int Row = -1;
            public const int RowSpan = 1;
            public const bool ValueRequired = true;
            public const bool WriteDefault = true;

            #endregion


            /// <summary>
            /// Point and Padding are structs, which C# cannot declare const, so these two defaults
            /// are static readonly fields filled once by this static constructor. Padding(0) sets
            /// all four sides to zero.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "AssignNullToNotNullAttribute", Justification =
                "Point.Empty is immutable")]
            static ComponentDefaults()
            {
                Margin = new Padding(0);
                Location = Point.Empty;
            }

            #region Static Fields

            public static readonly Point Location;
            public static readonly Padding Margin;

            #endregion
        }

        /// <summary>
        /// Values passed to PropertyOrder; the number in each name repeats its value. Steps of two
        /// leave room for new entries. Values 0 to 18 cover identity, binding, texts and report
        /// flags, 100 to 104 cover mode and state, and 200 onward cover layout.
        /// </summary>
        protected class ComponentOrdering
        {
            #region Constants

            public const int _0_Id = 0;
            public const int _10_ValueRequired = 10;
            public const int _12_AddToReport = 12;
            public const int _14_OmitIfEmpty = 14;
            public const int _16_BlankLineAfter = 16;
            public const int _18_PageBreakAfter = 18;
            public const int _2_DataBinding = 2;
            public const int _4_DisplayName = 4;
            public const int _6_DefaultValue = 6;
            public const int _8_Description = 8;
            public const int _100_Mode = 100;
            public const int _102_enabled = 102;
            public const int _104_visible = 104;
            public const int _200_Location = 200;
            public const int _202_Height = 202;
            public const int _204_Width = 204;
            public const int _206_Margin = 206;
            public const int _208_Dock = 208;
            public const int _210_Anchor = 210;
            public const int _212_Column = 212;
            public const int _214_ColumnSpan = 214;
            public const int _216_Row = 216;
            public const int _218_RowSpan = 218;
            public const int _220_RelativeLocation = 220;
            public const int _220_WriteDefault = 220;

            #endregion
        }

        /// <summary>
        /// A shared instance built by the default constructor once, when the class is first used.
        /// </summary>
        public static readonly ComponentConfig Empty = new ComponentConfig();

        #region Fields

        /// <summary>
        /// Translation ids that IsTranslationIdAcceptable accepts, either by exact match or as a
        /// prefix. It is filled in the constructor and handed out as-is through
        /// PropertiesIncludedInTranslation.
        /// </summary>
        protected List<string> m_propertiesIncludedInTranslation;
        /// <summary>
        /// Set with the package language. The culture lookup in UpdateTranslatedText depends on it.
        /// </summary>
        private int m_currentConfigpkgLcid;
        private readonly int m_currentDriveLcid;
        private string m_DefaultValue;
        private string m_description;
        private string m_displayName;
        /// <summary>
        /// All package translations for this component. Reads and updates of translated texts match
        /// entries by TranslationId and LanguageEnum, while GetComponentTranslation matches by
        /// owner component, TranslationId and LanguageId.
        /// </summary>
        private List<ITranslationEntry> m_listConfigpkgTranslations;
        /// <summary>
        /// Both language values start at 1. While the package value is 1, FetchTranslatedText
        /// ignores package translations and UpdateTranslatedText writes straight into the base text
        /// fields. While the drive value is 1, the drive-language text is ignored.
        /// </summary>
        private int m_currentConfigpkgLanguageEnum = 1;
        private int m_currentDriveLanguageEnum = 1;
        /// <summary>
        /// Condition and action lists that are exposed read-only; callers change their contents,
        /// not the lists themselves.
        /// </summary>
        private List<ICondition> m_listDisplayConditions;
        private List<ICondition> m_listEnableConditions;
        private List<IAction> m_listOnApplyActions;
        private List<IAction> m_listOnClickActions;
        private List<IAction> m_listOnDisplayActions;
        private List<IAction> m_listOnInitializeActions;
        private List<IAction> m_listOnHideActions;
        private List<IAction> m_listOnValueChangeActions;
        /// <summary>
        /// Backing delegate for the custom PropertyChanged accessors; it is null while nothing is
        /// subscribed.
        /// </summary>
        private PropertyChangedEventHandler m_propertyChanged;
        private AnchorStyles m_anchor = ComponentDefaults.Anchor;
        private int m_column = ComponentDefaults.Column;
        private int m_columnSpan = ComponentDefaults.ColumnSpan;
        private string m_comment;
        private string m_dataBinding;
        private DockStyle m_dock = ComponentDefaults.Dock;
        private IDriveLanguageTranslationsProvider m_driveLanguageTranslationsProvider;
        private IDSLoggerManager m_loggerManager;
        private DynamicProperty<bool?> m_enabled;
        private int? m_height;
        private string m_id;
        private Point m_location = ComponentDefaults.Location;
        private Padding m_margin = ComponentDefaults.Margin;
        private ControlMode m_mode = ComponentDefaults.Mode;
        /// <summary>
        /// Both callbacks start as empty lambdas and Destroy resets them to empty ones, so invoking
        /// them needs no null check unless a caller assigns null.
        /// </summary>
        private System.Action m_onRefresh;
        private System.Action m_readValuesFromDrive;
        private Point? m_relativeLocation;
        private int m_row = ComponentDefaults.Row;
        private int m_rowSpan = ComponentDefaults.RowSpan;
        private string m_type;
        private bool m_valueRequired = ComponentDefaults.ValueRequired;
        private DynamicProperty<bool?> m_visible;
        private int? m_width;
        private bool m_writeDefault = ComponentDefaults.WriteDefault;
        /// <summary>
        /// Starts true to match the DefaultValue(true) on AddToReport; the other three printing
        /// flags start false.
        /// </summary>
        private bool m_AddToReport = true;
        private bool m_blankLineAfter;
        private bool m_omitIfEmpty;
        private bool m_pageBreakAfter;

        #endregion

        /// <summary>
        /// m_listOnClickActions and m_listOnValueChangeActions are left null here; their getters
        /// create them on first read.
        /// </summary>
        public ComponentConfig()
        {
            m_onRefresh = () => { };
            m_readValuesFromDrive = () => { };
            
            m_listConfigpkgTranslations = new List<ITranslationEntry>();
            m_listDisplayConditions = new List<ICondition>();
            m_listEnableConditions = new List<ICondition>();
            m_listOnApplyActions = new List<IAction>();
            m_listOnDisplayActions = new List<IAction>();
            m_listOnInitializeActions = new List<IAction>();
            m_listOnHideActions = new List<IAction>();

            // Both start as new DynamicProperty objects, so ShouldSerializeenabled and
            // ShouldSerializevisible can read them without a null check.
            enabled = new DynamicProperty<bool?>();
            visible = new DynamicProperty<bool?>();

            // The names of DefaultValue, Description and DisplayName become accepted translation
            // ids; FetchTranslated* and UpdateTranslated* use the same names as their
            // TranslationId.
            m_propertiesIncludedInTranslation = new List<string>();
            m_propertiesIncludedInTranslation.Add(
                PropertyExtensions.GetName(() => DefaultValue)
            );
            m_propertiesIncludedInTranslation.Add(
                PropertyExtensions.GetName(() => Description)
            );
            m_propertiesIncludedInTranslation.Add(
                PropertyExtensions.GetName(() => DisplayName)
            );
            // No property here has this name. It is the id FetchTranslatedToEnableDescription
            // looks up, and it is added so that IsTranslationIdAcceptable accepts it.
            m_propertiesIncludedInTranslation.Add("ToEnableDescription");
        }

        #region Public Events

        /// <summary>
        /// The custom accessors update the delegate without a lock. Each pass reads the current
        /// delegate and builds a combined one. CompareExchange stores it only if the field still
        /// holds what was read; if another thread changed it in between, the loop retries, so no
        /// subscription is lost.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler oldHandler;
                PropertyChangedEventHandler newHandler;

                do
                {
                    oldHandler = m_propertyChanged;
                    newHandler = (PropertyChangedEventHandler) Delegate.Combine(oldHandler, value);
                } while (Interlocked.CompareExchange(ref m_propertyChanged, newHandler, oldHandler) != oldHandler);
            }
            // Same retry loop using Delegate.Remove. Removing a handler that was never added
            // leaves the delegate unchanged, and removing the last one leaves null.
            remove
            {
                PropertyChangedEventHandler oldHandler;
                PropertyChangedEventHandler newHandler;

                do
                {
                    oldHandler = m_propertyChanged;
                    newHandler = (PropertyChangedEventHandler) Delegate.Remove(oldHandler, value);
                } while (Interlocked.CompareExchange(ref m_propertyChanged, newHandler, oldHandler) != oldHandler);
            }
        }

        #endregion

        #region Public Properties

        [PropertyOrder(ComponentOrdering._210_Anchor)]
        [Category(ConfigCategory)]
        public virtual AnchorStyles Anchor
        {
            get => m_anchor;

            set
            {
                // Returning early on an equal value means no change event is raised for a write
                // that changes nothing. The other notifying setters below follow the same shape.
                if (m_anchor == value)
                    return;

                m_anchor = value;
                OnPropertyChanged("Anchor");
            }
        }

        /// <summary>
        /// Compares with the literal Left | Top, the same value as ComponentDefaults.Anchor, and is
        /// true only when the anchor differs from it.
        /// </summary>
        protected internal virtual bool ShouldSerializeAnchor()
        {
            return Anchor != (AnchorStyles.Left | AnchorStyles.Top);
        }

        /// <summary>
        /// DefaultValue(-1) matches the -1 that ComponentDefaults.Column gives the field; the Row
        /// attribute below does the same.
        /// </summary>
        [DefaultValue(-1)]
        [Category(ConfigCategory)]
        [PropertyOrder(ComponentOrdering._212_Column)]
        public virtual int Column
        {
            get => m_column;

            set
            {
                if (m_column == value)
                    return;

                m_column = value;
                OnPropertyChanged("Column");
            }
        }

        /// <summary>
        /// DefaultValue(1) matches ComponentDefaults.ColumnSpan; RowSpan pairs the same way.
        /// </summary>
        [DefaultValue(1)]
        [PropertyOrder(ComponentOrdering._214_ColumnSpan)]
        [Category(ConfigCategory)]
        public virtual int ColumnSpan
        {
            get => m_columnSpan;

            set
            {
                if (m_columnSpan == value)
                    return;

                m_columnSpan = value;
                OnPropertyChanged("ColumnSpan");
            }
        }

        /// <summary>
        /// Names the framework's multiline text editor by its full type name so the grid can open a
        /// multi-line box for the comment.
        /// </summary>
        [Editor(
            "System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
            typeof(UITypeEditor))]
        public virtual string Comment
        {
            get => m_comment;

            set
            {
                if (String.Equals(m_comment, value, StringComparison.Ordinal))
                    return;

                m_comment = value;
                OnPropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Always false, so Comment is never reported as differing from its default, whatever it
        /// holds.
        /// </summary>
        protected internal virtual bool ShouldSerializeComment()
        {
            return false;
        }

        /// <summary>
        /// A plain get and set. Unlike the other properties, replacing the list raises no
        /// PropertyChanged, and every translation lookup then reads the new list. After a null is
        /// assigned, the LINQ lookups and Add calls throw.
        /// </summary>
        [Browsable(true)]
        [Category(ConfigCategory)]
        [DisplayName("Translations")]
        [Editor(TranslationsEditorType, typeof(UITypeEditor))]
        [XmlArrayItem("Translations")]
        public virtual List<ITranslationEntry> ConfigpkgTranslations { get => m_listConfigpkgTranslations; set => m_listConfigpkgTranslations = value; }

        /// <summary>
        /// These four are read-only views. The package values change only in
        /// OnConfigpkgLanguageChanged and the drive enum only in OnDriveLanguageChanged.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public virtual int CurrentConfigpkgLanguageEnum => m_currentConfigpkgLanguageEnum;

        [Browsable(false)]
        [XmlIgnore]
        public virtual int CurrentConfigpkgLcid => m_currentConfigpkgLcid;

        [Browsable(false)]
        [XmlIgnore]
        public virtual int CurrentDriveLanguageEnum => m_currentDriveLanguageEnum;

        [Browsable(false)]
        [XmlIgnore]
        public virtual int CurrentDriveLcid => m_currentDriveLcid;

        [PropertyOrder(ComponentOrdering._2_DataBinding)]
        [Category(ConfigCategory)]
        [TypeConverter(typeof(DataBindingConverter))]
        [Editor("DRAVEVIO.DriveStartup.Controls.Parameters.DataBindingEditor, " +
                "DRAVEVIO.DriveStartup.Controls", typeof(UITypeEditor))]
        public virtual string DataBinding
        {
            get => m_dataBinding;

            // TranslatedDisplayName is announced as well, because FetchTranslatedDisplayName
            // passes DataBinding to the drive-language provider, so a new binding can change the
            // name shown.
            set
            {
                if (String.Equals(m_dataBinding, value, StringComparison.Ordinal))
                    return;

                m_dataBinding = value;
                OnPropertyChanged("TranslatedDisplayName");
                OnPropertyChanged("DataBinding");
            }
        }

        /// <summary>
        /// Null and empty both count as no binding.
        /// </summary>
        protected internal virtual bool ShouldSerializeDataBinding()
        {
            return !String.IsNullOrEmpty(DataBinding);
        }

        /// <summary>
        /// Use this to set default value of the component control. When driver parameteris bound to the cotrol (DataBinding property is set), but
        /// parameter has no value in source (in drive's offline configuration), the wizard will set component's default value 
        /// (if it's presented) to the control. Can be left empty.
        /// </summary>
        [PropertyOrder(ComponentOrdering._6_DefaultValue)]
        [Category(ConfigCategory)]
        public virtual string DefaultValue
        {
            get => m_DefaultValue;

            set
            {
                if (String.Equals(m_DefaultValue, value, StringComparison.Ordinal))
                    return;

                // Announces TranslatedDefaultValue first, so views showing the resolved text
                // re-read it. That text still prefers a package translation over this base value.
                m_DefaultValue = value;
                OnPropertyChanged("TranslatedDefaultValue");
                OnPropertyChanged("DefaultValue");
            }
        }

        protected internal virtual bool ShouldSerializeDefaultValue()
        {
            return !String.IsNullOrEmpty(DefaultValue);
        }

        [PropertyOrder(ComponentOrdering._8_Description)]
        [Category(ConfigCategory)]
        public virtual string Description
        {
            get => m_description;

            set
            {
                if (String.Equals(m_description, value, StringComparison.Ordinal))
                    return;

                m_description = value;
                // Same pairing as DefaultValue: the resolved description is announced together
                // with the base one.
                OnPropertyChanged("TranslatedDescription");
                OnPropertyChanged("Description");
            }
        }

        protected internal virtual bool ShouldSerializeDescription()
        {
            return !String.IsNullOrEmpty(Description);
        }

        /// <summary>
        /// Getter only: callers add and remove conditions on the returned list. Clone swaps in a
        /// new list for the copy, and Destroy clears it in place.
        /// </summary>
        [XmlAttribute("ToDisplay")]
        [Editor(ConditionEditorType, typeof(UITypeEditor))]
        [Category(ConditionAndActionsCategory)]
        public virtual List<ICondition> DisplayConditions => m_listDisplayConditions;

        [PropertyOrder(ComponentOrdering._4_DisplayName)]
        [Category(ConfigCategory)]
        public virtual string DisplayName
        {
            get => m_displayName;

            set
            {
                if (String.Equals(m_displayName, value, StringComparison.Ordinal))
                    return;

                m_displayName = value;
                // TranslatedDisplayName falls back to this value when no package or drive text
                // applies, so it is announced too.
                OnPropertyChanged("TranslatedDisplayName");
                OnPropertyChanged("DisplayName");
            }
        }

        protected internal virtual bool ShouldSerializeDisplayName()
        {
            return !String.IsNullOrEmpty(DisplayName);
        }

        [PropertyOrder(ComponentOrdering._208_Dock)]
        [Category(ConfigCategory)]
        public virtual DockStyle Dock
        {
            get => m_dock;

            set
            {
                if (m_dock == value)
                    return;

                m_dock = value;
                OnPropertyChanged("Dock");
            }
        }

        /// <summary>
        /// True for any dock other than None, matching ComponentDefaults.Dock.
        /// </summary>
        protected internal virtual bool ShouldSerializeDock()
        {
            return Dock != DockStyle.None;
        }

        [Browsable(false)]
        [XmlIgnore]
        [Category(ConfigCategory)]
        public virtual IDriveLanguageTranslationsProvider DriveLanguageTranslationsProvider
        {
            get => m_driveLanguageTranslationsProvider;
            set
            {
                // A different provider can give FetchDriveLanguageDisplayNameTranslation a
                // different result, which is why TranslatedDisplayName is announced as well.
                if (m_driveLanguageTranslationsProvider == value)
                    return;

                m_driveLanguageTranslationsProvider = value;
                OnPropertyChanged("TranslatedDisplayName");
                OnPropertyChanged("DriveLanguageTranslationsProvider");
            }
        }

        [XmlArrayItem("ToEnable")]
        [Editor(ConditionEditorType, typeof(UITypeEditor))]
        [Category(ConditionAndActionsCategory)]
        public virtual List<ICondition> EnableConditions => m_listEnableConditions;

        [Browsable(false)]
        [XmlIgnore]
        [Category(ConfigCategory)]
        public virtual IDSLoggerManager LoggerManager
        {
            get => m_loggerManager;
            set
            {
                if (m_loggerManager == value)
                    return;

                m_loggerManager = value;
                OnPropertyChanged("LoggerManager");
            }
        }

        [PropertyOrder(ComponentOrdering._102_enabled)]
        [Category(ConfigCategory)]
        [TypeConverter(typeof(DynamicPropertyConverter))]
        public virtual DynamicProperty<bool?> enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value)
                    return;

                m_enabled = value;
                OnPropertyChanged("enabled");
            }
        }

        /// <summary>
        /// True when the property has a fixed value or a non-empty expression; with neither,
        /// enabled counts as default.
        /// </summary>
        protected internal virtual bool ShouldSerializeenabled()
        {
            return enabled.HasValue || !String.IsNullOrEmpty(enabled.Expression);
        }

        [PropertyOrder(ComponentOrdering._202_Height)]
        [Category(ConfigCategory)]
        public virtual int? Height
        {
            get => m_height;
            set
            {
                // Equals(object, object) boxes both nullable ints, so two nulls compare equal and
                // null against 5 does not, without reading Value.
                if (Equals(m_height, value))
                    return;

                m_height = value;
                OnPropertyChanged("Height");
            }
        }

        /// <summary>
        /// Null means no height set; any value, including 0, counts as set.
        /// </summary>
        protected internal virtual bool ShouldSerializeHeight()
        {
            return Height.HasValue;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category(ConfigCategory)]
        [PropertyOrder(ComponentOrdering._0_Id)]
        public virtual string Id
        {
            get => m_id;
            set
            {
                if (String.Equals(m_id, value, StringComparison.Ordinal))
                    return;

                m_id = value;
                OnPropertyChanged("Id");
            }
        }

        protected internal virtual bool ShouldSerializeId()
        {
            return !String.IsNullOrEmpty(Id);
        }

        [PropertyOrder(ComponentOrdering._200_Location)]
        [Category(ConfigCategory)]
        public virtual Point Location
        {
            get => m_location;
            set
            {
                if (m_location == value)
                    return;

                m_location = value;
                OnPropertyChanged("Location");
            }
        }

        protected internal virtual bool ShouldSerializeLocation()
        {
            // Point.Empty is (0,0), so a component placed exactly at (0,0) reports as default.
            return Location != ComponentDefaults.Location;
        }

        [PropertyOrder(ComponentOrdering._206_Margin)]
        [Category(ConfigCategory)]
        public virtual Padding Margin
        {
            get => m_margin;
            set
            {
                if (m_margin == value)
                    return;

                m_margin = value;
                OnPropertyChanged("Margin");
            }
        }

        protected internal virtual bool ShouldSerializeMargin()
        {
            // Padding(0) is zero on every side; a margin such as Padding(0,0,0,1) differs and
            // returns true.
            return !Margin.Equals(ComponentDefaults.Margin);
        }

        [PropertyOrder(ComponentOrdering._100_Mode)]
        [Category(ConfigCategory)]
        public virtual ControlMode Mode
        {
            get => m_mode;
            set
            {
                if (m_mode == value)
                    return;

                m_mode = value;
                OnPropertyChanged("Mode");
            }
        }

        protected internal virtual bool ShouldSerializeMode()
        {
            // True for any mode other than Write, the ComponentDefaults value.
            return Mode != ControlMode.Write;
        }

        [XmlAttribute("OnApply")]
        [Editor(ActionEditorType, typeof(UITypeEditor))]
        [Category(ConditionAndActionsCategory)]
        public virtual List<IAction> OnApplyActions => m_listOnApplyActions;

        /// <summary>
        /// Use this to add actions to be run when the component is clicked.
        /// </summary>
        [XmlAttribute("OnClick")]
        [Editor(ActionEditorType, typeof(UITypeEditor))]
        [Category(ConditionAndActionsCategory)]
        public virtual List<IAction> OnClickActions
        {
            get
            {
                // Created on first read, so the getter never returns null even though the
                // constructor leaves the field unset.
                if (m_listOnClickActions == null)
                    m_listOnClickActions = new List<IAction>();

                return m_listOnClickActions;
            }
        }

        /// <summary>
        /// Use this to add actions to be run whenever a component is displayed.
        /// </summary>
        [XmlArrayItem("OnDisplay")]
        [Editor(ActionEditorType, typeof(UITypeEditor))]
        [Category(ConditionAndActionsCategory)]
        public virtual List<IAction> OnDisplayActions => m_listOnDisplayActions;

        /// <summary>
        /// Use this to add actions to be run whenever a component is hidden.
        /// </summary>
        [XmlAttribute("OnHide")]
        [Editor(ActionEditorType, typeof(UITypeEditor))]
        [Category(ConditionAndActionsCategory)]
        public virtual List<IAction> OnHideActions => m_listOnHideActions;

        [XmlArrayItem("OnInitialize")]
        [Editor(ActionEditorType, typeof(UITypeEditor))]
        [Category(ConditionAndActionsCategory)]
        public virtual List<IAction> OnInitialize => m_listOnInitializeActions;

        /// <summary>
        /// Hidden from the grid; it holds a callback assigned by hosting code. The setter compares
        /// delegates with ==, which treats delegates with the same target and method as equal.
        /// </summary>
        [Browsable(false)]
        public virtual System.Action OnRefresh
        {
            get => m_onRefresh;
            set
            {
                if (m_onRefresh == value)
                    return;

                m_onRefresh = value;
                OnPropertyChanged("OnRefresh");
            }
        }

        /// <summary>
        /// Use this to add actions to be run whenever the value of the component changes.
        /// </summary>
        [XmlAttribute("OnValueChange")]
        [Editor(ActionEditorType, typeof(UITypeEditor))]
        [Category(ConditionAndActionsCategory)]
        public virtual List<IAction> OnValueChangeActions
        {
            get
            {
                // Lazily created like OnClickActions, for the same reason.
                if (m_listOnValueChangeActions == null)
                    m_listOnValueChangeActions = new List<IAction>();

                return m_listOnValueChangeActions;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so adding an id here changes what
        /// IsTranslationIdAcceptable accepts.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public virtual List<string> PropertiesIncludedInTranslation => m_propertiesIncludedInTranslation;

        [Browsable(false)]
        public virtual System.Action ReadValuesFromDrive
        {
            get => m_readValuesFromDrive;
            set
            {
                if (m_readValuesFromDrive == value)
                    return;

                m_readValuesFromDrive = value;
                OnPropertyChanged("ReadValuesFromDrive");
            }
        }

        [PropertyOrder(ComponentOrdering._220_RelativeLocation)]
        [Category(ConfigCategory)]
        [Browsable(false)]
        public virtual Point? RelativeLocation
        {
            get => m_relativeLocation;
            set
            {
                // Equals on boxed nullable points makes null against null equal and null against
                // (0,0) different.
                if (Equals(m_relativeLocation, value))
                    return;

                m_relativeLocation = value;
                OnPropertyChanged("RelativeLocation");
            }
        }

        [DefaultValue(-1)]
        [PropertyOrder(ComponentOrdering._216_Row)]
        [Category(ConfigCategory)]
        public virtual int Row
        {
            get => m_row;
            set
            {
                if (m_row == value)
                    return;

                m_row = value;
                OnPropertyChanged("Row");
            }
        }

        [Category(ConfigCategory)]
        [DefaultValue(1)]
        [PropertyOrder(ComponentOrdering._218_RowSpan)]
        public virtual int RowSpan
        {
            get => m_rowSpan;

            set
            {
                if (m_rowSpan == value)
                    return;
                
                m_rowSpan = value;
                OnPropertyChanged("RowSpan");
            }
        }

        /// <summary>
        /// These three are computed on every read with no caching; the Translated* notices raised
        /// by the text setters refer to them.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public virtual string TranslatedDefaultValue => FetchTranslatedDefaultValue();

        [Browsable(false)]
        [XmlIgnore]
        public virtual string TranslatedDescription => FetchTranslatedDescription();

        [Browsable(false)]
        [XmlIgnore]
        public virtual string TranslatedDisplayName => FetchTranslatedDisplayName();

        /// <summary>
        /// Set only through SetControlType, since the setter is private; XmlIgnore keeps it out of
        /// XML.
        /// </summary>
        [Category(ConfigCategory)]
        [XmlIgnore]
        public virtual string Type
        {
            get => m_type;
            private set
            {
                if (String.Equals(m_type, value, StringComparison.Ordinal))
                    return;

                m_type = value;
                OnPropertyChanged("Type");
            }
        }

        /// <summary>
        /// DefaultValue(true) matches ComponentDefaults.ValueRequired; the same pairing holds for
        /// WriteDefault below.
        /// </summary>
        [Category(ConfigCategory)]
        [PropertyOrder(ComponentOrdering._10_ValueRequired)]
        [DefaultValue(true)]
        [TypeConverter(typeof(LowerCaseBooleanConverter))]
        public virtual bool ValueRequired
        {
            get => m_valueRequired;
            set
            {
                if (m_valueRequired == value)
                    return;

                m_valueRequired = value;
                OnPropertyChanged("ValueRequired");
            }
        }

        [PropertyOrder(ComponentOrdering._104_visible)]
        [Category(ConfigCategory)]
        [TypeConverter(typeof(DynamicPropertyConverter))]
        public virtual DynamicProperty<bool?> visible
        {
            get => m_visible;
            set
            {
                if (m_visible == value)
                    return;

                m_visible = value;
                OnPropertyChanged("visible");
            }
        }

        protected internal virtual bool ShouldSerializevisible()
        {
            return visible.HasValue || !String.IsNullOrEmpty(visible.Expression);
        }

        [PropertyOrder(ComponentOrdering._204_Width)]
        [Category(ConfigCategory)]
        public virtual int? Width
        {
            get => m_width;
            set
            {
                if (Equals(m_width, value))
                    return;

                m_width = value;
                OnPropertyChanged("Width");
            }
        }

        protected internal virtual bool ShouldSerializeWidth()
        {
            return Width.HasValue;
        }

        [Category(ConfigCategory)]
        [DefaultValue(true)]
        [TypeConverter(typeof(LowerCaseBooleanConverter))]
        [PropertyOrder(ComponentOrdering._220_WriteDefault)]
        public virtual bool WriteDefault
        {
            get => m_writeDefault;
            set
            {
                if (m_writeDefault == value)
                    return;

                m_writeDefault = value;
                OnPropertyChanged("WriteDefault");
            }
        }

        #region Edit DC Wizard printing properties on component

        /// <summary>
        /// DefaultValue(true) matches the field's initial true; BlankLineAfter, OmitIfEmpty and
        /// PageBreakAfter default to false.
        /// </summary>
        [DefaultValue(true)]
        [TypeConverter(typeof(LowerCaseBooleanConverter))]
        [PropertyOrder(ComponentOrdering._12_AddToReport)]
        [Category(DCWizardPrintingCategory)]
        public virtual bool AddToReport
        {
            get => m_AddToReport;

            set
            {
                if (m_AddToReport == value)
                    return;

                m_AddToReport = value;
                OnPropertyChanged("AddToReport");
            }
        }

        [PropertyOrder(ComponentOrdering._16_BlankLineAfter)]
        [DefaultValue(false)]
        [TypeConverter(typeof(LowerCaseBooleanConverter))]
        [Category(DCWizardPrintingCategory)]
        public virtual bool BlankLineAfter
        {
            get => m_blankLineAfter;

            set
            {
                if (m_blankLineAfter == value)
                    return;

                m_blankLineAfter = value;
                OnPropertyChanged("BlankLineAfter");
            }
        }

        [TypeConverter(typeof(LowerCaseBooleanConverter))]
        [DefaultValue(false)]
        [PropertyOrder(ComponentOrdering._14_OmitIfEmpty)]
        [Category(DCWizardPrintingCategory)]
        public virtual bool OmitIfEmpty
        {
            get => m_omitIfEmpty;

            set
            {
                if (m_omitIfEmpty == value)
                    return;

                m_omitIfEmpty = value;
                OnPropertyChanged("OmitIfEmpty");
            }
        }

        [TypeConverter(typeof(LowerCaseBooleanConverter))]
        [PropertyOrder(ComponentOrdering._18_PageBreakAfter)]
        [DefaultValue(false)]
        [Category(DCWizardPrintingCategory)]
        public virtual bool PageBreakAfter
        {
            get => m_pageBreakAfter;

            set
            {
                if (m_pageBreakAfter == value)
                    return;

                m_pageBreakAfter = value;
                OnPropertyChanged("PageBreakAfter");
            }
        }

        #endregion

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Looks up a property by the translation id, reads its current value, and stores that
        /// value as the translation through the other overload.
        /// </summary>
        public virtual bool AddOrUpdateTranslation(IWizardComponent component, string translationId, string languageId,
            bool ifTranslated)
        {
            // Find with ignoreCase matches "description" to Description. The id passed on keeps
            // the caller's spelling, though, and IsTranslationIdAcceptable compares it with case.
            PropertyDescriptor propertyDescriptor =
                TypeDescriptor.GetProperties(this).Find(name: translationId, ignoreCase: true);

            if (propertyDescriptor == null)
                return false;

            // A missing property or a null value returns false before anything is stored; a
            // non-string value is turned into text with ToString.
            object propertyValue = propertyDescriptor.GetValue(this);

            if (propertyValue == null)
                return false;

            return AddOrUpdateTranslation(component, propertyValue.ToString(), translationId, languageId, ifTranslated);
        }

        /// <summary>
        /// Returns false, storing nothing, when the component is null, the text is null or
        /// whitespace, or the id is not accepted. Otherwise it adds or updates exactly one entry
        /// and returns true.
        /// </summary>
        public virtual bool AddOrUpdateTranslation(IWizardComponent component, string translation, string translationId,
            string languageId, bool ifTranslated)
        {
            if (component == null)
                return false;
            if (String.IsNullOrWhiteSpace(translation))
                return false;
            if (!IsTranslationIdAcceptable(translationId))
                return false;

            // The entry is matched on owner component, translation id and language id string, so
            // the same id and language for a different owner makes a separate entry.
            ITranslationEntry translationEntry = GetComponentTranslation(component, translationId, languageId);
            if (translationEntry == null)
            {
                // A new entry records the caller's IfTranslated flag and the local time of the
                // call.
                translationEntry = new TranslationEntry(translation: translation, translationId: translationId,
                    languageId: languageId, ifTranslated: ifTranslated, translationTimestamp: DateTime.Now,
                    ownerComponent: component);
                ConfigpkgTranslations.Add(translationEntry);

                return true;
            }

            // An existing entry is updated in place: value, flag and timestamp all change, so
            // every holder of that entry sees the new values.
            translationEntry.Value = translation;
            translationEntry.IfTranslated = ifTranslated;
            translationEntry.TranslationTimestamp = DateTime.Now;

            return true;

        }

        /// <summary>
        /// The copy gets new condition, action and translation lists filled with clones of each
        /// element.
        /// </summary>
        public virtual object Clone()
        {
            // MemberwiseClone copies every field. Fields not replaced below, including enabled,
            // visible, the providers, m_propertiesIncludedInTranslation and m_propertyChanged,
            // refer to the same objects as the original.
            var newObject = (ComponentConfig) MemberwiseClone();

            // These keep the same callbacks that the memberwise copy already holds.
            newObject.m_onRefresh = m_onRefresh;
            newObject.m_readValuesFromDrive = m_readValuesFromDrive;

            // Each list is replaced by a new one holding each element's own Clone result, so
            // adding or removing entries in the copy does not touch the original's lists.
            newObject.m_listDisplayConditions = new List<ICondition>();
            newObject.DisplayConditions.AddRange(DisplayConditions.Select(con => (ICondition) con.Clone()));

            newObject.m_listEnableConditions = new List<ICondition>();
            newObject.EnableConditions.AddRange(EnableConditions.Select(con => (ICondition) con.Clone()));

            newObject.m_listOnApplyActions = new List<IAction>();
            newObject.OnApplyActions.AddRange(OnApplyActions.Select(action => (IAction) action.Clone()));

            newObject.m_listOnClickActions = new List<IAction>();
            // Reading OnClickActions and OnValueChangeActions through their getters creates the
            // original's lists if they are still null, so these lines never meet a null list.
            newObject.OnClickActions.AddRange(OnClickActions.Select(action => (IAction) action.Clone()));

            newObject.m_listOnDisplayActions = new List<IAction>();
            newObject.OnDisplayActions.AddRange(OnDisplayActions.Select(action => (IAction) action.Clone()));

            newObject.m_listOnInitializeActions = new List<IAction>();
            newObject.OnInitialize.AddRange(OnInitialize.Select(action => (IAction) action.Clone()));

            newObject.m_listOnHideActions = new List<IAction>();
            newObject.OnHideActions.AddRange(OnHideActions.Select(action => (IAction) action.Clone()));

            newObject.m_listOnValueChangeActions = new List<IAction>();
            newObject.OnValueChangeActions.AddRange(OnValueChangeActions.Select(action => (IAction) action.Clone()));

            newObject.m_listConfigpkgTranslations = new List<ITranslationEntry>();
            newObject.m_listConfigpkgTranslations.AddRange(
                ConfigpkgTranslations.Select(t => (ITranslationEntry) t.Clone()));

            return newObject;
        }

        /// <summary>
        /// Drops every PropertyChanged subscriber, detaches each translation entry from its owner,
        /// and clears every list in place. Because the lists are cleared rather than replaced, any
        /// other holder of the same list objects sees them empty too.
        /// </summary>
        public virtual void Destroy()
        {
            m_propertyChanged = null;

            if (m_listConfigpkgTranslations != null)
            {
                foreach (ITranslationEntry t in m_listConfigpkgTranslations)
                {
                    // Null entries are skipped, so a list holding nulls is still cleared without
                    // throwing.
                    if (t != null)
                        t.OwnerComponent = null;
                }

                m_listConfigpkgTranslations.Clear();
            }

            // The callbacks become empty lambdas again, so calls made after Destroy do nothing.
            m_onRefresh = () => { };
            m_readValuesFromDrive = () => { };

            // Null checks are needed because the click and value-change lists may never have been
            // created, and the other lists can be read from XML.
            if (m_listOnInitializeActions != null)
                m_listOnInitializeActions.Clear();

            if (m_listOnHideActions != null)
                m_listOnHideActions.Clear();

            if (m_listDisplayConditions != null)
                m_listDisplayConditions.Clear();

            if (m_listOnDisplayActions != null)
                m_listOnDisplayActions.Clear();

            if (m_listEnableConditions != null)
                m_listEnableConditions.Clear();

            if (m_listOnValueChangeActions != null)
                m_listOnValueChangeActions.Clear();

            if (m_listOnClickActions != null)
                m_listOnClickActions.Clear();

            if (m_listOnApplyActions != null)
                m_listOnApplyActions.Clear();
        }

        /// <summary>
        /// Asks the drive-language provider for the parameter bound through DataBinding in the
        /// current drive language. It returns that parameter's default value, or the component's
        /// own DefaultValue when there is no provider, no parameter, or a null default.
        /// </summary>
        public virtual string FetchDriveLanguageDefaultValueTranslation()
        {
            object parameter = null;

            if (DriveLanguageTranslationsProvider != null)
            {
                // The stored int is cast to DriveLanguageEnum; no range check is made, so any int
                // reaches the provider.
                parameter =
                    DriveLanguageTranslationsProvider.GetParameterItem(DataBinding,
                        (DriveLanguageEnum) CurrentDriveLanguageEnum);
            }

            if (parameter != null)
            {
                // The returned object is cast directly to IParameterSourceItem, so an object of
                // another type throws an InvalidCastException.
                string parameterDefaultValue = ((IParameterSourceItem) parameter).DefaultValue;

                if (parameterDefaultValue != null)
                    return parameterDefaultValue;
            }

            return DefaultValue;
        }

        /// <summary>
        /// Asks the provider for the DisplayName text of the bound parameter in the current drive
        /// language, passing the component's DisplayName as the last argument, and falls back to
        /// DisplayName when no text comes back.
        /// </summary>
        public virtual string FetchDriveLanguageDisplayNameTranslation()
        {
            object translationEntry = null;

            if (DriveLanguageTranslationsProvider != null)
            {
                translationEntry = DriveLanguageTranslationsProvider.Get(DataBinding, "DisplayName",
                    (DriveLanguageEnum) CurrentDriveLanguageEnum, DisplayName);
            }

            if (translationEntry != null)
            {
                // A direct cast, so the provider must return an ITranslationEntry or null.
                string translatedDisplayName = ((ITranslationEntry) translationEntry).Value;

                if (translatedDisplayName != null)
                    return translatedDisplayName;
            }

            return DisplayName;
        }

        /// <summary>
        /// Passes null as the drive-language text, so drive default values never take part here;
        /// they come only from FetchDriveLanguageDefaultValueTranslation.
        /// </summary>
        public virtual string FetchTranslatedDefaultValue()
        {
            return
                FetchTranslatedText(m_DefaultValue, null,
                    PropertyExtensions.GetName(() => DefaultValue));
        }

        /// <summary>
        /// Like the default value, the description has no drive-language step: it is a package
        /// translation or the base text.
        /// </summary>
        public virtual string FetchTranslatedDescription()
        {
            return
                FetchTranslatedText(m_description, null,
                    PropertyExtensions.GetName(() => Description));
        }

        /// <summary>
        /// The drive-language name is worked out first on every call. With package language 3 and a
        /// stored "Drehzahl" entry, the result is "Drehzahl". With package language 1 and drive
        /// language 2 giving "Speed", it is "Speed". With both languages at 1, it is m_displayName.
        /// </summary>
        public virtual string FetchTranslatedDisplayName()
        {
            return
                FetchTranslatedText(m_displayName, FetchDriveLanguageDisplayNameTranslation(),
                    PropertyExtensions.GetName(() => DisplayName));
        }
        
        /// <summary>
        /// The base text comes from the caller, not from a field, and the id "ToEnableDescription"
        /// is the one the constructor adds to the accepted list.
        /// </summary>
        public virtual string FetchTranslatedToEnableDescription(string englishToEnableDescription)
        {
            return FetchTranslatedText(englishToEnableDescription, null, "ToEnableDescription");
        }

        /// <summary>
        /// The owner is compared by reference, since == on an interface type does not use any
        /// operator overload, and the ids are compared by exact string equality. It returns null
        /// when nothing matches.
        /// </summary>
        public virtual ITranslationEntry GetComponentTranslation(IWizardComponent component, string translationId,
            string languageId)
        {
            return
                ConfigpkgTranslations.FirstOrDefault(
                    t => t.OwnerComponent == component && t.TranslationId == translationId && t.LanguageId == languageId);
        }

        /// <summary>
        /// True when the current package language is 1, where the base text itself serves.
        /// Otherwise it is true only when the first entry for the property and language has a
        /// non-blank value.
        /// </summary>
        public virtual bool IsExistsTranslationForCurrentConfigpkgLanguage(string propertyName)
        {
            if (CurrentConfigpkgLanguageEnum == 1)
                return true;

            if
            (
                !
                    String.IsNullOrWhiteSpace
                    (
                        ConfigpkgTranslations.Where(t => t.TranslationId == propertyName &&
                                                         t.LanguageEnum == CurrentConfigpkgLanguageEnum)
                            .Select(t => t.Value)
                            .FirstOrDefault()
                    )
            )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// These three wrappers check the three built-in text properties by name.
        /// </summary>
        public virtual bool IsExistsTranslationForDefaultValueAndCurrentConfigpkgLanguage()
        {
            return IsExistsTranslationForCurrentConfigpkgLanguage(PropertyExtensions.GetName(() => DefaultValue));
        }

        public virtual bool IsExistsTranslationForDescriptionAndCurrentConfigpkgLanguage()
        {
            return IsExistsTranslationForCurrentConfigpkgLanguage(PropertyExtensions.GetName(() => Description));
        }

        public virtual bool IsExistsTranslationForDisplayNameAndCurrentConfigpkgLanguage()
        {
            return IsExistsTranslationForCurrentConfigpkgLanguage(PropertyExtensions.GetName(() => DisplayName));
        }

        /// <summary>
        /// Accepts an id that equals an entry of m_propertiesIncludedInTranslation or starts with
        /// one. Null, empty and whitespace ids are rejected first, so StartsWith never receives
        /// null.
        /// </summary>
        public virtual bool IsTranslationIdAcceptable(string translationId)
        {
            if (String.IsNullOrWhiteSpace(translationId))
                return false;

            if (m_propertiesIncludedInTranslation.Contains(translationId))
                return true;

            // Prefix example: "DisplayNameTooltip" starts with "DisplayName" and is accepted,
            // while "Comment" matches no entry and is rejected.
            if
            (
                m_propertiesIncludedInTranslation.Any
                (
                    p =>
                        translationId.StartsWith(p)
                )
            )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only stores the value and its culture's LCID. No translated-text change notifications are
        /// raised, so views must refresh themselves.
        /// </summary>
        public virtual void OnConfigpkgLanguageChanged(int languageEnum)
        {
            // A language value whose ToCultureInfo returns null leaves the LCID at 0.
            // UpdateTranslatedText reads this LCID when it creates entries, so this must run
            // before translated texts are written for a new language.
            m_currentConfigpkgLanguageEnum = languageEnum;
            m_currentConfigpkgLcid = ((ConfigpkgLanguageEnum) languageEnum).ToCultureInfo(false)?.LCID ?? 0;
        }

        public virtual void OnDriveLanguageChanged(int languageEnum)
        {
            // Only the enum changes; the next read of TranslatedDisplayName or a drive fetch uses
            // it, and no change notice is raised here.
            m_currentDriveLanguageEnum = languageEnum;
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying to a local means a handler removed on another thread between the check and
            // the call cannot turn the call into a null invocation.
            PropertyChangedEventHandler temp = m_propertyChanged;

            if (temp != null)
                temp(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises the event directly instead of through OnPropertyChanged, so an override of
        /// OnPropertyChanged is not run for notices sent this way.
        /// </summary>
        public virtual void SendPropertyChangedNotification(string property)
        {
            if (m_propertyChanged != null)
                m_propertyChanged(this, new PropertyChangedEventArgs(property));
        }

        public virtual void SetControlType(string componentType)
        {
            // Goes through the private Type setter, so a changed type name raises PropertyChanged
            // for Type.
            Type = componentType;
        }

        public virtual void UpdateTranslatedDefaultValue(string translatedText, IWizardComponent owner)
        {
            // Passes the backing field by ref. When the package language is 1, the base text
            // changes directly, without the property setter, so no PropertyChanged is raised.
            UpdateTranslatedText(translatedText, ref m_DefaultValue, PropertyExtensions.GetName(() => DefaultValue),
                owner);
        }

        public virtual void UpdateTranslatedDescription(string translatedText, IWizardComponent owner)
        {
            UpdateTranslatedText(translatedText, ref m_description, PropertyExtensions.GetName(() => Description),
                owner);
        }

        public virtual void UpdateTranslatedDisplayName(string translatedText, IWizardComponent owner)
        {
            UpdateTranslatedText(translatedText, ref m_displayName, PropertyExtensions.GetName(() => DisplayName),
                owner);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Resolves one text in order: package translation, then drive-language text, then base
        /// text. Each of the first two is used only when it is non-blank and its language value is
        /// not 1.
        /// </summary>
        protected virtual string FetchTranslatedText(string englishText, string driveLanguageText, string propertyName)
        {
            // Takes the first entry whose id and language enum match, whatever its owner
            // component; entries later in the list with the same pair are never read.
            string translatedText =
                ConfigpkgTranslations.Where(t => t.TranslationId == propertyName &&
                                                 t.LanguageEnum == CurrentConfigpkgLanguageEnum)
                    .Select(t => t.Value)
                    .FirstOrDefault();

            // Example: package language 4 with entry value "   " is blank, so the drive text
            // "Name" with drive language 2 wins; if the drive language is 1, the base text is
            // returned instead.
            return
                !String.IsNullOrWhiteSpace(translatedText) && CurrentConfigpkgLanguageEnum != 1
                    ? translatedText
                    : !String.IsNullOrWhiteSpace(driveLanguageText) && CurrentDriveLanguageEnum != 1
                        ? driveLanguageText
                        : englishText;
        }

        /// <summary>
        /// Stores a text edited in the current package language: directly into the base field for
        /// language 1, otherwise into that language's package translation entry.
        /// </summary>
        protected virtual void UpdateTranslatedText(string translatedText, ref string englishProperty,
            string propertyName, IWizardComponent owner)
        {
            if (CurrentConfigpkgLanguageEnum == 1)
            {
                // Language 1 edits the base text itself and adds no translation entry.
                englishProperty = translatedText;

                return;
            }

            // Matched by id and language enum only, not by owner, the same match
            // FetchTranslatedText reads from.
            ITranslationEntry translationEntry =
                ConfigpkgTranslations.FirstOrDefault(t => t.TranslationId == propertyName &&
                                                          t.LanguageEnum == CurrentConfigpkgLanguageEnum);

            if (translationEntry != null)
            {
                // Only Value changes; the entry's IfTranslated flag and timestamp stay as they
                // were.
                translationEntry.Value = translatedText;

                return;
            }

            // The new entry's language id is the culture name for the LCID stored by
            // OnConfigpkgLanguageChanged. It is marked not translated and owned by the given
            // component.
            translationEntry = new TranslationEntry(translation: translatedText, translationId: propertyName,
                languageId: LanguageHelper.GetCultureInfoByLcid(CurrentConfigpkgLcid).Name, ifTranslated: false,
                translationTimestamp: DateTime.Now, ownerComponent: owner);
            ConfigpkgTranslations.Add(translationEntry);
        }
        #endregion
    }
}
