using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLangauge;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;

using Drawing = System.Drawing;

namespace DRAVEVIO.DriveStartup.Components
{
    /// <summary>
    /// A translation record whose numeric LanguageEnum and culture-name LanguageId each fill in the
    /// other when only one is known. Neither one overwrites a value that is already set.
    /// </summary>
    [ComponentConfigurator(typeof(Configurators.XmlTranslationEntryConfigurator<ITranslationEntry>))]
    public class TranslationEntry : ITranslationEntry, ICloneable
    {
        /// <summary>
        /// Constructs a TranslationEntry and sets the custom properties
        /// </summary>
        /// <param name="translation"></param>
        /// <param name="translationId"></param>
        /// <param name="languageId"></param>
        /// <param name="ifTranslated"></param>
        /// <param name="translationTimestamp"></param>
        /// <summary>An empty entry: no text, id or language.</summary>
        public TranslationEntry()
        { }

        public TranslationEntry(string translation, string translationId, string languageId, bool ifTranslated, DateTime translationTimestamp)
            : this(translation, translationId, 0, languageId, ifTranslated, translationTimestamp, null)
        { }

        public TranslationEntry(string translation, string translationId, string languageId, bool ifTranslated, DateTime translationTimestamp, IWizardComponent ownerComponent)
            : this(translation, translationId, 0, languageId, ifTranslated, translationTimestamp, ownerComponent) 
        { }

        /// <summary>
        /// LanguageEnum is assigned before LanguageId. If LanguageId is still empty at that point,
        /// the enum setter may fill it from the enum. The explicit languageId assignment that
        /// follows then replaces it.
        /// </summary>
        public TranslationEntry(string translation, string translationId, int languageEnum, string languageId, bool ifTranslated, DateTime translationTimestamp, IWizardComponent ownerComponent)
        {
            Value = translation;
            TranslationId = translationId;
            LanguageEnum = languageEnum;
            LanguageId = languageId;
            IfTranslated = ifTranslated;
            TranslationTimestamp = translationTimestamp;
            OwnerComponent = ownerComponent;
            // These calls fill in whichever language value is still missing after both have been
            // assigned. This covers an enum of 0 combined with an empty id.
            SetLanguageId();
            SetLanguageEnum();
        }

        public TranslationEntry(string translation, string translationId, string languageEnum, string languageId, string ifTranslated, string translationTimestamp)
            : this(translation, translationId, languageEnum, languageId, ifTranslated, translationTimestamp, null) 
        { }

        public TranslationEntry(string translation, string translationId, string languageEnum, string languageId, string ifTranslated, string translationTimestamp, IWizardComponent ownerComponent)
        {
            Value = translation;
            TranslationId = translationId;
            // This throws when languageEnum is null or not an integer, so every string passed in
            // must be present and numeric.
            LanguageEnum = int.Parse(languageEnum, CultureInfo.InvariantCulture);
            LanguageId = languageId;
            IfTranslated = bool.Parse(ifTranslated);
            // A null timestamp becomes DateTime.MinValue. Any other value is parsed with the
            // current culture, so a text written under one culture may fail or misread under
            // another.
            TranslationTimestamp = translationTimestamp == null ? DateTime.MinValue : DateTime.Parse(translationTimestamp);
            OwnerComponent = ownerComponent;
            SetLanguageId();
            SetLanguageEnum();
        }

        public TranslationEntry(string translation, XmlAttribute translationId, XmlAttribute languageEnum, XmlAttribute languageId, XmlAttribute ifTranslated, XmlAttribute translationTimestamp)
            : this(translation, translationId, languageEnum, languageId, ifTranslated, translationTimestamp, null) 
        { }

        /// <summary>
        /// A missing languageEnum attribute is passed on as null, which leaves the enum at 0. The
        /// enum is then derived from languageId.
        /// </summary>
        public TranslationEntry(string translation, XmlAttribute translationId, XmlAttribute languageId, XmlAttribute ifTranslated, XmlAttribute translationTimestamp)
            : this(translation, translationId, null, languageId, ifTranslated, translationTimestamp, null) 
        { }

        public TranslationEntry(string translation, XmlAttribute translationId, XmlAttribute languageEnum, XmlAttribute languageId, XmlAttribute ifTranslated, XmlAttribute translationTimestamp, IWizardComponent ownerComponent)
        {
            // A missing translationId attribute becomes an empty key rather than null.
            TranslationId = translationId == null ? string.Empty : translationId.InnerText;
            LanguageEnum = languageEnum == null ? default : int.Parse(languageEnum.InnerText, CultureInfo.InvariantCulture);
            // The languageId attribute is required. A null attribute throws here, unlike the other
            // attributes, which all have fallbacks.
            LanguageId = languageId.InnerText;
            // A missing ifTranslated attribute counts as false. A present attribute must parse as
            // "true" or "false".
            IfTranslated = ifTranslated != null && bool.Parse(ifTranslated.InnerText);
            TranslationTimestamp = translationTimestamp == null ? DateTime.MinValue : DateTime.Parse(translationTimestamp.InnerText, CultureInfo.InvariantCulture);
            OwnerComponent = ownerComponent;
            Value = translation;
            SetLanguageId();
            SetLanguageEnum();
        }

        /// <summary>
        /// Sets the value of LanguageEnum property based on the value of the LanguageId property
        /// </summary>
        private void SetLanguageEnum()
        {
            if (string.IsNullOrWhiteSpace(LanguageId))
            {
                return;
            }

            // The enum is derived only when it is still 0. An explicitly set enum is kept even if
            // it does not match LanguageId.
            if (languageEnum == default)
            {
                // This writes the field directly instead of going through the LanguageEnum setter.
                // Using the setter would call SetLanguageId again from inside the LanguageId
                // setter.
                languageEnum = (int)ConfigpkgLanguageMapper.ToEnum(LanguageId);
            }
        }

        /// <summary>
        /// Sets the value of LanguageId property based on the value of the LanguageEnum property
        /// </summary>
        private void SetLanguageId()
        {
            CultureInfo culture = null;

            // An id that is already set is never replaced from the enum. Only a null, empty or
            // whitespace id is filled in.
            if (string.IsNullOrWhiteSpace(LanguageId))
            {
                culture = ConfigpkgLanguageMapper.ToCultureInfo((ConfigpkgLanguageEnum)LanguageEnum, false);
            }

            if (culture != null)
            {
                // This goes through the LanguageId setter, which calls SetLanguageEnum. Because
                // the enum is usually non-zero here, that call does not change it.
                LanguageId = culture.Name;
            }
        }

        /// <summary>
        /// The Uniquely Identifierd Key associated to this translated value
        /// </summary>
        [LocalizedDisplayName("Translation Id")]
        [ColumnIndex(1)]
        [XmlAttribute("translationId")]
        public virtual string TranslationId { get; set; }

        /// <summary>
        /// This is the Language code determined by the ComponentSpecificationSchema
        /// </summary>
        [XmlAttribute("languageEnum")]
        [LocalizedDisplayName("TranslationEntry.LanguageEnumeration")]
        [ColumnIndex(2)]
        public virtual int LanguageEnum
        {
            get => languageEnum;
            set
            {
                languageEnum = value;
                // Changing the enum does not update an existing LanguageId. After the first
                // assignment, the two values can drift apart.
                SetLanguageId();
            }
        }

        /// <summary>
        /// This is the Id of the language this translation entry is associated to.
        /// </summary>
        [ColumnIndex(3)]
        [LocalizedDisplayName("Language Id")]
        [XmlAttribute("languageId")]
        public virtual string LanguageId
        {
            get => languageId;
            set
            {
                languageId = value;
                // Clearing LanguageId to whitespace leaves the enum unchanged, because
                // SetLanguageEnum returns early.
                SetLanguageEnum();
            }
        }

        /// <summary>
        /// This property defines if the TranslationEntry has been updated in its current state:
        ///     True - If the Translation has been Updated.
        ///     False - If the translation has not been updated, that is it is still in its defauilt state or was loaded from a file and not changed by the user.
        /// </summary>
        [ColumnIndex(4)]
        [TypeConverter(typeof(NullableBoolConverter))]
        [LocalizedDisplayName("TranslationEntry.IfTranslated")]
        [XmlAttribute("ifTranslated")]
        public virtual bool IfTranslated { get; set; }

        /// <summary>
        /// This property defines the Date and Time the User Last made and update to the translation
        /// </summary>
        [ColumnIndex(5)]
        [LocalizedDisplayName("TranslationEntry.TranslationTimestamp")]
        [XmlAttribute("translationTimestamp")]
        public virtual DateTime TranslationTimestamp { get; set; }

        /// <summary>
        /// This property holds the Component in which this TranslationEntry is associated to
        /// </summary>
        [ColumnIndex(6)]
        [XmlIgnore]
        [Browsable(false)]
        [LocalizedDisplayName("TranslationEntry.OwnerComponent")]
        public virtual IWizardComponent OwnerComponent { get; set; }

        /// <summary>
        /// The actual value string that is represented in the field FDObject
        /// </summary>
        [ColumnIndex(0)]
        [XmlIgnore]
        [LocalizedDisplayName("TranslationEntry.Translation")]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(Drawing.Design.UITypeEditor))]
        public virtual string Value { get; set; }

        /// <summary>
        /// Clones the Translation Entry
        /// </summary>
        public virtual object Clone()
            => new TranslationEntry(translation: string.Copy(Value), translationId: TranslationId, LanguageEnum, languageId: LanguageId, ifTranslated: IfTranslated, translationTimestamp: new DateTime(ticks: TranslationTimestamp.Ticks), ownerComponent: OwnerComponent);

        /// <summary>
        /// Both setters call each other's fill-in methods, so these backing fields are written
        /// directly wherever re-entering a setter must be avoided.
        /// </summary>
        protected int languageEnum;
        protected string languageId;

        /// <summary>
        /// This returns false, so XmlSerializer and the property grid never treat LanguageEnum as
        /// needing to be written. When a record is reloaded, the enum is rebuilt from LanguageId.
        /// </summary>
        public virtual bool ShouldSerializeLanguageEnum() => false;
    }
}
