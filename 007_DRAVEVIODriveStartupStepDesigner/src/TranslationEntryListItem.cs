using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Components;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api;
using System.Xml.Serialization;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
    /// <summary>
    /// ColumnIndex orders the columns: Value 0, TranslationId 1, LanguageEnum 2, IfTranslated 4,
    /// TranslationTimestamp 5, ParentComponent 6; there is no column 3.
    /// </summary>
    public class TranslationEntryListItem
    {
        /// <summary>
        /// Shared category name, so every visible property falls in one property-grid group.
        /// </summary>
        public const string ConfigCategory = "Configuration";

        #region ctor

        /// <summary>
        /// Copies every field from the entry once; later edits in the grid change only this item,
        /// not the entry it came from.
        /// </summary>
        public TranslationEntryListItem(ITranslationEntry translationEntry, IConfigpkgLanguageService configpkgLanguageService)
        {
            IfTranslated = translationEntry.IfTranslated;
            LanguageEnum = translationEntry.LanguageEnum;
            // The service enum is cast to int because the entry stores its language as a plain
            // int.
            if (configpkgLanguageService.ListAllPossibleConfigpkgLanguages().Any(q => (int)q.ConfigpkgLanguageEnum == translationEntry.LanguageEnum))
            {
                // Single throws if two languages share this number; Any above only rules out zero
                // matches. The language list is fetched twice, once for the check and once here.
                DisplayName = configpkgLanguageService.ListAllPossibleConfigpkgLanguages().Where(q => (int)q.ConfigpkgLanguageEnum == translationEntry.LanguageEnum).Select(q => q.DisplayName).Single();
            }
            else
            {
                // Unknown language numbers show as the bare number, e.g. 1031 becomes "1031", so
                // the grid row is never blank.
                DisplayName = translationEntry.LanguageEnum.ToString();
            }

            // This cast throws InvalidCastException if the owner is not a DriveStartup wizard
            // component.
            ParentComponent = (DRAVEVIO.DriveStartup.WizardEngine.Api.IWizardComponent)translationEntry.OwnerComponent;
            TranslationId = translationEntry.TranslationId;
            Value = translationEntry.Value;
            TranslationTimestamp = translationEntry.TranslationTimestamp;
        }

        #endregion ctor

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        [DisplayName("Language")]
        [Category(ConfigCategory)]
        [XmlIgnore]
        public string DisplayName { get; private set; }
        /// <summary>
        /// Gets or sets a value indicating whether the entry is translated.
        /// </summary>
        /// <value>
        /// <c>true</c> if translated; otherwise, <c>false</c>.
        /// </value>
        [TypeConverter(typeof(NullableBoolConverter))]
        [DisplayName("If Translated")]
        [XmlAttribute("ifTranslated")]
        [ColumnIndex(4)]
        [Category(ConfigCategory)]

        public bool IfTranslated { get; set; }

        /// <summary>
        /// Gets or sets the language enum.
        /// </summary>
        /// <value>
        /// The language enum.
        /// </value>
        [Browsable(false)]
        [DisplayName("Language Enumeration")]
        [Category(ConfigCategory)]
        [XmlAttribute("languageEnum")]
        [ColumnIndex(2)]
        public int LanguageEnum { get; set; }
        /// <summary>
        /// Gets or sets the translation id.
        /// </summary>
        /// <value>
        /// The translation id.
        /// </value>
        [Browsable(false)]
        [Category(ConfigCategory)]
        [DisplayName("Translation Id")]
        [XmlAttribute("translationId")]
        [ColumnIndex(1)]
        public string TranslationId { get; set; }
        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        /// <value>
        /// The time stamp.
        /// </value>
        [Category(ConfigCategory)]
        [DisplayName("Timestamp")]
        [XmlAttribute("translationTimestamp")]
        [ColumnIndex(5)]
        public DateTime TranslationTimestamp { get; set; }
        /// <summary>
        /// Gets or sets the parent component.
        /// </summary>
        /// <value>
        /// The parent component.
        /// </value>
        [Browsable(false)]
        [DisplayName("Parent Component")]
        [Category(ConfigCategory)]
        [ColumnIndex(6)]
        [XmlIgnore]
        public DRAVEVIO.DriveStartup.WizardEngine.Api.IWizardComponent ParentComponent { get; set; }
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        [Category(ConfigCategory)]
        [DisplayName("Translation")]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        [ColumnIndex(0)]
        public string Value { get; set; }
        /// <summary>
        /// Returns the display name.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that holds the display name of the language.
        /// </returns>
        public override string ToString()
        {
            // List controls call ToString, so each item is listed under its language name, or
            // under its number when the language is unknown.
            return this.DisplayName;
        }
    }
}
