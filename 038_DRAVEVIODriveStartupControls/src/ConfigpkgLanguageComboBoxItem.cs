/*
 * Wraps a language source item so it can be listed in a combo box. The constructor copies the
 * source's name, display name, language object, enum value, default flag and language id into
 * properties that only the class itself can set, and it keeps the source item. ToString returns
 * the display name, which is the text a WinForms combo box shows for an item that is not a string.
 */
using DRAVEVIO.DriveStartup.Services.Api;

namespace DRAVEVIO.DriveStartup.Controls
{
    public class ConfigpkgLanguageComboBoxItem
    {
        #region Constructor

        /// <summary>
        /// The source item is read with no null check, so passing null throws a
        /// NullReferenceException.
        /// </summary>
        public ConfigpkgLanguageComboBoxItem(IConfigpkgLanguageSourceItem configpkgLanguageSourceItem):base()
        {
            ConfigpkgLanguageSourceItem = configpkgLanguageSourceItem;
            Name =  configpkgLanguageSourceItem.Name;
            DisplayName = configpkgLanguageSourceItem.DisplayName;
            ConfigpkgLanguage = configpkgLanguageSourceItem.ConfigpkgLanguage;
            ConfigpkgLanguageEnum = configpkgLanguageSourceItem.ConfigpkgLanguageEnum;
            // The source's IsConfigpkgDefault value is stored under the name IsDriveDefault.
            IsDriveDefault = configpkgLanguageSourceItem.IsConfigpkgDefault;
            LanguageId = configpkgLanguageSourceItem.LanguageId;
        }
        #endregion

        public virtual string Name { get; private set; }
        public virtual string DisplayName { get; private set; }

        public virtual IConfigpkgLanguageSourceItem ConfigpkgLanguageSourceItem { get; private set; }
        public virtual IConfigpkgLanguage ConfigpkgLanguage { get; private set; }
        public virtual ConfigpkgLanguageEnum ConfigpkgLanguageEnum { get; private set; }

        public virtual bool IsDriveDefault { get; private set; }
        public virtual string LanguageId { get; private set; }

        /// <summary>
        /// Returns the display name to show to the driveUser.
        /// </summary>
        public override string ToString() => DisplayName;
    }
}
