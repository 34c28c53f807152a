/*
 * Builds an in-memory table of parameter descriptions from a parameter source, with one entry for
 * each address and drive language, and answers lookups by address against that table. The
 * constructor fills the table, registers the source's languages with the drive language service
 * and subscribes to the default-language-changed event. Each such event resets the fallback
 * language and rebuilds the table. Single-language lookups use the current default language, and
 * the Get accessors return null when no entry matches. Dispose removes the event subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib;
using DRAVEVIO.WizardEngine.Api.Configuration;
using Core.Lib.Extensions;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DS.DriveStartup.Core.Parameters
{
    public class ParametersDescriptionProvider : IParametersDescriptionProvider, IDisposable
    {
        private IDriveLanguage _defaultDriveLanguage;
        private DriveDefaultLanguageChangedEvent m_DriveDefaultLanguageChangedEvent;
        private readonly IDriveLanguageService m_DriveLanguageService;
        private IDriveLanguageSource m_LanguageSource;
        private readonly IList<ParameterDescription> m_Parameters;
        private readonly IParameterSource m_ParameterSource;

        public ParametersDescriptionProvider(IParameterSource parameterSource,
                                                IDriveLanguageService driveLanguageService,
                                                DriveDefaultLanguageChangedEvent driveDefaultLanguageChangedEvent)
        {
            m_DriveLanguageService = driveLanguageService;
            m_DriveDefaultLanguageChangedEvent = driveDefaultLanguageChangedEvent;

            m_ParameterSource = parameterSource;

            // English is set first as a fallback; SetParameterDescriptions then replaces it with
            // the language chosen from the service or the source.
            _defaultDriveLanguage = GetDefaultDriveLanguage();

            m_Parameters = new List<ParameterDescription>();

            SetParameterDescriptions(parameterSource);

            //Ensure that the listener is subscribed to the DriveDefaultLanguageChangedEvent
            driveDefaultLanguageChangedEvent.Subscribe(DriveDefaultLanguageChangedListener, ThreadOption.PublisherThread, true);
        }

        public ParameterDescription GetAll(string address, IDriveLanguage language)
        {
            CheckNotNull(address);

            // Addresses are compared ordinally and case-sensitively, and languages by enum value;
            // the first match is returned, or null when none exists.
            return m_Parameters.Where(q => string.Equals(q.Address, address))
                               .Where(q => q.DriveLanguageEnum == language.DriveLanguageEnum)
                               .FirstOrDefault();
        }

        public ParameterDescription GetAll(string address)
        {
            // Uses whatever default language the most recent rebuild selected, so results can
            // change after a language-changed event.
            return GetAll(address, _defaultDriveLanguage);
        }

        /// <summary>
        /// Get description of parameter for all supported languages given parameter address.
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public IList<ParameterDescription> GetAllForAllLanguages(string address)
        {
            CheckNotNull(address);

            // Returns one entry per language the source supplied for this address, or an empty
            // list.
            return m_Parameters.Where(q => string.Equals(q.Address, address)).ToList();
        }

        public string GetDescription(string address)
        {
            CheckNotNull(address);

            var parameterDescription = GetAll(address);

            return GetValueOrDefault(parameterDescription, p => p.Description);
        }

        public string GetMax(string address)
        {
            CheckNotNull(address);

            var parameterDescription = GetAll(address);

            return GetValueOrDefault(parameterDescription, p => p.Max);
        }

        public string GetMin(string address)
        {
            CheckNotNull(address);

            var parameterDescription = GetAll(address);

            return GetValueOrDefault(parameterDescription, p => p.Min);
        }

        public string GetUnit(string address)
        {
            CheckNotNull(address);

            var parameterDescription = GetAll(address);

            return GetValueOrDefault(parameterDescription, p => p.Unit);
        }

        /// <summary>
        /// Applies the selector only to a found entry; a missing entry yields default(TValue),
        /// which is null for the string accessors above.
        /// </summary>
        private TValue GetValueOrDefault<TValue>(ParameterDescription parameterDescription, Func<ParameterDescription, TValue> func)
        {
            return parameterDescription != null? func(parameterDescription) : default(TValue);
        }

        private IDriveLanguage GetDefaultDriveLanguage()
        {
            return new DriveLanguage(DriveLanguageEnum.English, true);
        }

        /// <summary>
        /// Frees the resources 
        /// </summary>
        public void Dispose()
        {
            if (m_DriveDefaultLanguageChangedEvent != null)
            {
                // The subscription was made with keepSubscriberReferenceAlive true, so the event
                // holds a strong reference to this provider until it is removed here.
                m_DriveDefaultLanguageChangedEvent.Unsubscribe(DriveDefaultLanguageChangedListener);
            }

            // Clearing the field makes a second Dispose call skip the unsubscribe.
            m_DriveDefaultLanguageChangedEvent = null;

            GC.SuppressFinalize(this);
        }

        private void SetParameterDescriptions(IParameterSource source)
        {
            new { source }.CheckNotNull();

            // The table is emptied first because this method also runs on every language change,
            // and appending again would duplicate entries.
            m_Parameters.Clear();

            foreach (var item in source.SupportedDriveLanguagesList)
            {
                m_Parameters.AddRange(source.GetParameterItems(item.DriveLanguageEnum).Select(i => new ParameterDescription()
                {
                    Address = i.Address,
                    Description = i.Parameter.Name,
                    Max = i.Max,
                    Min = i.Min,
                    Unit = i.Unit,
                    DriveLanguageEnum = i.DriveLanguage
                }));
            }

            // The previously registered source is removed before a new one is added, so the
            // service holds only this provider's latest language set.
            if (m_LanguageSource != null)
            {
                m_DriveLanguageService.RemoveLangaugeSource(m_LanguageSource);
            }

            m_LanguageSource = new ParametersExportFileDriveLanguagesSource();
            source.SupportedDriveLanguagesList.ForEach(q => m_LanguageSource.Add(q));
            m_DriveLanguageService.AddLangaugeSource(m_LanguageSource);

            // The service's default is cast to a source item so it can be compared with the
            // source's supported items by enum value.
            IDriveLanguageSourceItem driveLanguage = (IDriveLanguageSourceItem)m_DriveLanguageService.GetDriveDefaultLanguage();

            // Example: if the service default is German but the source lists only English and
            // French, the source item flagged IsDriveDefault is taken instead.
            if (!source.SupportedDriveLanguagesList.Any(q => q.DriveLanguageEnum == driveLanguage.DriveLanguageEnum))
            {
                driveLanguage = source.SupportedDriveLanguagesList.Where(q => q.IsDriveDefault).FirstOrDefault();
            }

            // This is a reference comparison; when the objects differ, the default becomes the
            // chosen item's language.
            if ((object)driveLanguage != (object)_defaultDriveLanguage)
            {
                _defaultDriveLanguage = driveLanguage.DriveLanguage;
            }
        }

        private void DriveDefaultLanguageChangedListener(DriveLanguageChangedEventArgument args)
        {
            // The default is reset before the rebuild, which then selects the service's current
            // default or the source's flagged default.
            _defaultDriveLanguage = GetDefaultDriveLanguage();
            SetParameterDescriptions(m_ParameterSource);
        }

        private void CheckNotNull(string addrField)
        {
            // Null and empty addresses both throw an ArgumentException that names the parameter
            // "address".
            if(string.IsNullOrEmpty(addrField))
                throw new ArgumentException(StartupResourcesLib.PARAMETERS_PROVIDER_EXCEPTION_EMPTY_ADDRESS, "address");
        }
    }
}
