using Dravevio.Tools.Common.AppSettings.Messages;
using Dravevio.Tools.Common.Messaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace Dravevio.Tools.Common.AppSettings
{
    /// <summary>
    /// Represents the application settings.
    /// </summary>
    [Serializable()]
    public class AppSettings
    {
        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        public List<Item> Items { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AppSettings"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private AppSettings()
            => Items = new List<Item>();

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetItemValue(string key, string value)
        {
            // Matches keys by exact, case-sensitive equality. If the file holds duplicate keys,
            // only the first match is updated.
            Item item = Items.FirstOrDefault(x => x.Key == key);

            if (item != null)
            {
                // Updating an existing item stores the value as given, so null stays null here. A
                // new item through the Item constructor turns null into an empty string.
                item.Value = value;
                return;
            }

            Items.Add(new Item(key, value));
        }

        /// <summary>
        /// Gets the value by key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        /// The item value if the item exists, <c>null</c> otherwise.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetItemValue(string key)
        {
            // Reads the first item with this key, so it agrees with SetItemValue when keys are
            // duplicated.
            Item item = Items.FirstOrDefault(x => x.Key == key);

            return (item != null) ? item.Value : null;
        }

        /// <summary>
        /// Folder name for app settings file.
        /// </summary>
        private static string folderName = "E3";

        /// <summary>
        /// Name of the file where the app settings are save
        /// </summary>
        private static string filePath;

        /// <summary>
        /// Singleton instance of app settings
        /// </summary>
        private static AppSettings instance;

        /// <summary>
        /// Loads this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Load()
        {
            // The settings always go to the shared documents folder, under folderName and then
            // "Reporting".
            var directoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), folderName, "Reporting");

            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            filePath = Path.Combine(directoryPath, "settings.xml");

            if (!File.Exists(filePath))
            {
                // Leaves an empty file behind. Reading an empty file makes Deserialize throw,
                // which CreateOrReadSettings turns into empty settings.
                File.Create(filePath).Dispose();
            }

            // Replaces the whole singleton. A Reload drops any in-memory state in favour of what
            // is on disk.
            instance = CreateOrReadSettings();
        }

        /// <summary>
        /// Tries to read settings from xml file, otherwise creates new instance
        /// </summary>
        /// <returns>Instance of the application settings.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static AppSettings CreateOrReadSettings()
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(AppSettings));
            AppSettings appSettings = null;

            try
            {
                using (var fileStream = new StreamReader(filePath))
                {
                    appSettings = (AppSettings)xmlSerializer.Deserialize(fileStream.BaseStream);
                }
            }
            catch
            {
                // Any read or parse failure falls back to empty settings. The file is rewritten
                // only on the next SetValue.
                appSettings = new AppSettings();
            }

            return appSettings;
        }

        /// <summary>
        /// Saves settings to xml file.
        /// </summary>
        /// <param name="appSettings">Current application settings to be saved</param>
        /// <param name="throwException">Whether a failure is reported after saving.</param>
        /// <returns>True if succeeded, otherwise false.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool SaveSettings(object appSettings, bool throwException = false)
        {
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(AppSettings));

                // StreamWriter truncates the file before serializing. If serialization fails
                // partway, the file is left incomplete.
                using (var fileStream = new StreamWriter(filePath))
                {
                    xmlSerializer.Serialize(fileStream.BaseStream, appSettings);
                }

                if (throwException)
                {
                    // This runs only after the file has been written, so the change is on disk. It
                    // still reaches the catch, publishes the message and returns false.
                    throw new InvalidOperationException(string.Format("Saving the settings failed for {0}.", folderName));
                }

                return true;
            }
            catch (Exception ex)
            {
                // Failures are not rethrown. Callers learn of them only through the return value
                // and this message.
                Messager.Instance.Publish(new SaveSettingsFailedMessage { ErrorMessage = ex.Message });

                return false;
            }
        }

        /// <summary>
        /// Runs on first use of the class. An exception here surfaces as a
        /// TypeInitializationException, and the type stays unusable.
        /// </summary>
        static AppSettings()
            => Load();

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if succeeded, <c>false</c> otherwise.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetValue(string key, string value)
        {
            instance.SetItemValue(key, value);

            // A successful save is reported as success for every key, including one equal to folderName.
            bool throwException = false;

            return SaveSettings(instance, throwException);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The value if the key exists, <c>null</c> otherwise.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetValue(string key)
        {
            // Rejects both null and empty keys with the same exception type.
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }

            return instance.GetItemValue(key);
        }

        /// <summary>
        /// Reload settings from file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Reload()
            => Load();
    }
}
