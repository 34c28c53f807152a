/*
 * Reads key/value settings from a named section of the executable's configuration file, decrypting
 * the section first when it is protected, and serves them through a string indexer. On the first
 * indexer read, GetConfigurationData registers the protected configuration provider, fetches the
 * section named by the subclass and unprotects it, then GetConfigurationSection parses its raw XML
 * into a dictionary. That dictionary is cached for the object's lifetime. Errors are logged rather
 * than thrown, so an unreadable section behaves like an empty one.
 */
using Core.Interfaces;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Xml;

namespace Core.Utils.SettingsProviders
{
    internal abstract class ProtectedConfigurationSettingsProvider : IConfigurationSettingsProvider
    {
        private Dictionary<string, string> cachedConfig;
        private readonly ICustomLogger logger;

        protected abstract string SectionName { get; }

        public ProtectedConfigurationSettingsProvider(ICustomLogger logger)
        {
            this.logger = logger;
        }

        protected ICustomLogger Logger { get => logger; }

        public string this[string propertyName]
        {
            get
            {
                // GetConfigurationSection always returns a dictionary, possibly empty, so a failed
                // load is cached too and never retried.
                if (cachedConfig == null)
                    cachedConfig = GetConfigurationSection(GetConfigurationData());

                // Unknown keys read as an empty string instead of throwing.
                if (!cachedConfig.ContainsKey(propertyName))
                    return string.Empty;

                return cachedConfig[propertyName] ?? string.Empty;
            }
        }

        /// <summary>
        /// Ensures configProtectedData holds a provider entry with this name and the
        /// DCProtectedConfigurationProvider type, then makes it the default. It adds the section or
        /// entry when missing and corrects a mismatched type.
        /// </summary>
        private static void DefineProtectedConfigurationProviders(System.Configuration.Configuration config)
        {
            string protectedConfigurationProviderName = null;
            string protectedConfigurationProviderType = null;

            //setup protectedConfigurationProviderName
            protectedConfigurationProviderName = "DPAPIProtectedConfigurationProvider";

            //setup protectedConfigurationProviderType
            protectedConfigurationProviderType = typeof(DCProtectedConfigurationProvider).AssemblyQualifiedName;

            // define and configure the section to contain all available configuration providers
            var pcs = config.GetSection("configProtectedData") as ProtectedConfigurationSection;
            // A missing section is built in memory and attached only at the end, after its
            // provider entry is set.
            bool isNewSection = pcs == null;
            if (isNewSection)
                pcs = new ProtectedConfigurationSection();

            // first, see if the provider is already defined in the "providers" collection
            var provider = pcs.Providers[protectedConfigurationProviderName];
            if (provider == null)
            {
                pcs.Providers.Add(new ProviderSettings(protectedConfigurationProviderName, protectedConfigurationProviderType));
            }
            else if ((string)provider.Type != protectedConfigurationProviderType)
            {
                // if the provider is already defined in the "providers" collection, make sure it's Type is set to the type we expect
                provider.Type = protectedConfigurationProviderType;
            }
            pcs.DefaultProvider = protectedConfigurationProviderName;

            //update the config section to include our new protected configuration provider
            if (isNewSection)
                config.Sections.Add("configProtectedData", pcs);
        }

        /// <summary>
        /// Try to decrypt (if it is marked as encrypted) the section that we're targetting in the application's configuration file.
        /// </summary>
        private ConfigurationSection GetConfigurationData()
        {
            try
            {
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

                // Runs before the target section is fetched, so unprotecting can resolve the
                // default provider.
                DefineProtectedConfigurationProviders(config);

                var configSection = config.GetSection(SectionName);

                if (configSection != null)
                {
                    if (configSection.SectionInformation.IsProtected)
                    {
                        if (!configSection.SectionInformation.IsLocked)
                        {
                            // Decrypts the in-memory section, so GetRawXml later returns
                            // plaintext.
                            configSection.SectionInformation.UnprotectSection();
                        }
                        else
                        {
                            Logger.Error("Couldn't access protected section: " + SectionName + ". It is locked");
                            // Returning null here makes the indexer see an empty dictionary.
                            return null;
                        }
                    }
                }

                return configSection;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// Treats the first child node as the section element. For each child node with at least
        /// two attributes, the first attribute's value becomes the key and the second's the value,
        /// whatever the attribute names. For example, key="a" value="b" maps a to b.
        /// </summary>
        private Dictionary<string, string> GetConfigurationSection(ConfigurationSection section)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            if (section == null) return dict;
            try
            {
                var raw = section.SectionInformation.GetRawXml();

                var doc = new XmlDocument();
                doc.LoadXml(raw);

                foreach (XmlNode n in doc.ChildNodes[0])
                {
                    // Non-element nodes such as text or comments have null Attributes and are
                    // skipped, as are elements with fewer than two attributes.
                    if (n?.Attributes != null && n.Attributes.Count >= 2)
                    {
                        // Indexer assignment lets a duplicate key overwrite the earlier one
                        // instead of throwing.
                        dict[n.Attributes[0].Value] = n.Attributes[1].Value;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
            }

            return dict;
        }
    }
}
