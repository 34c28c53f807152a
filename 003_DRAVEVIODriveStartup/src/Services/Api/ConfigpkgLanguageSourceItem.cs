/*
 * Wraps a ConfigpkgLanguage and exposes its enum, display name, default flag, language id and name
 * as properties labelled with localized display names. Each getter and setter reads or writes
 * straight through to the wrapped object. The parameterless constructor creates a fresh
 * ConfigpkgLanguage to wrap.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using System;

namespace DRAVEVIO.DriveStartup.Services.Api
{
    public class ConfigpkgLanguageSourceItem : IConfigpkgLanguageSourceItem
    {
        protected ConfigpkgLanguage configpkgLanguage;
        private readonly string _languageId;

        public ConfigpkgLanguageSourceItem()
        {
            configpkgLanguage = new ConfigpkgLanguage();
        }

        public ConfigpkgLanguageSourceItem(IConfigpkgLanguage configpkgLanguage)
        {
            // The cast throws InvalidCastException when the argument implements IConfigpkgLanguage
            // but is not a ConfigpkgLanguage. A null argument passes the cast but then fails on
            // the ToString call below.
            this.configpkgLanguage = (ConfigpkgLanguage)configpkgLanguage;
            // Captured once at construction, so later changes through the LanguageId setter do not
            // update this field.
            _languageId = configpkgLanguage.ToString();
        }

        /// <summary>
        /// Returns the same instance the properties write to, so changes made through either path
        /// are visible through the other.
        /// </summary>
        public IConfigpkgLanguage ConfigpkgLanguage => configpkgLanguage;

        [LocalizedDisplayName("ConfigpkgLanguage.Enum")]
        public ConfigpkgLanguageEnum ConfigpkgLanguageEnum {  
            get { return configpkgLanguage.ConfigpkgLanguageEnum; } 
            set { configpkgLanguage.ConfigpkgLanguageEnum = value; } 
        }

        [LocalizedDisplayName("Global.DisplayName")]
        public string DisplayName { 
            get { return configpkgLanguage.DisplayName; } 
            set { configpkgLanguage.DisplayName = value; } 
        }

        [LocalizedDisplayName("SourceItem.IsConfigpkgDefault")]
        public bool IsConfigpkgDefault { 
            get { return configpkgLanguage.IsConfigpkgDefault; } 
            set { configpkgLanguage.IsConfigpkgDefault = value; } 
        }

        [LocalizedDisplayName("Language.CultureInfo")]
        public string LanguageId
		{
            get { return configpkgLanguage.LanguageId; } 
            set { configpkgLanguage.LanguageId = value; }
        }

        [LocalizedDisplayName("LocalizedDisplayName")]
        public string Name { 
            get { return configpkgLanguage.Name; } 
            set { configpkgLanguage.Name = value; } 
        }
    }
}
