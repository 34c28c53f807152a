/*
 * Wraps one translation entry as a row for an export grid. The entry's identifiers, value,
 * language code, translated flag and timestamp are copied when the row is built. English text,
 * language display name, owner component description and owning step name are worked out on first
 * read, through the injected services or the entry's owner component, and cached in a field. A
 * cached value that is null, empty or whitespace is worked out again on the next read, and each
 * setter overwrites the cache directly.
 */
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLangauge;
using DRAVEVIO.DriveStartup.StepDesigner.Util.Language;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
    public class ExportConfigpkgTranslationsGridItem
    {
        protected IConfigpkgLanguageService m_configpkgLanguageService;
        protected IConfigpkgTranslationService m_configpkgTranslationService;
        protected IWizardComponent m_connectedComponent;
        protected string m_englishText;
        protected string m_language;
        protected string m_ownerComponent;
        protected string m_ownerStep;
        protected ITranslationEntry m_translationEntry;
        protected ITranslationIdProvider m_translationIdProvider;
        /// <summary>
        /// The entry and the id provider are used right away, so both must be non-null. The
        /// translation service is first used when EnglishText is read, with no null check. The
        /// language service may be null, because Language checks it.
        /// </summary>
        public ExportConfigpkgTranslationsGridItem(ITranslationEntry translationEntry, IConfigpkgLanguageService configpkgLanguageService, IConfigpkgTranslationService configpkgTranslationService, ITranslationIdProvider translationIdProvider)
        {
            OrderingPriority = -1;
            m_translationEntry = translationEntry;
            // The caches start empty, so the first read of each property triggers its lookup.
            m_ownerComponent = string.Empty;
            m_ownerStep = string.Empty;
            m_language = string.Empty;
            m_englishText = string.Empty;
            m_configpkgLanguageService = configpkgLanguageService;
            m_configpkgTranslationService = configpkgTranslationService;
            m_translationIdProvider = translationIdProvider;
            m_connectedComponent = translationEntry.OwnerComponent;
            // The global id is resolved once here. EnglishText uses it only while its cache is
            // blank, so a later change to GlobalTranslationId has no effect on English text that
            // is already cached.
            GlobalTranslationId = m_translationIdProvider.FetchGlobalTranslationId(translationEntry);
            TranslationId = translationEntry.TranslationId;
            Value = translationEntry.Value;
            LanguageEnum = translationEntry.LanguageEnum;
            IfTranslated = translationEntry.IfTranslated;
            TranslationTimestamp = translationEntry.TranslationTimestamp;
        }
        public string EnglishText
        {
            get
            {
                // A blank translation result is not kept, so the service is asked again on every
                // read until it returns visible text.
                if (string.IsNullOrWhiteSpace(m_englishText))
                {
                    m_englishText = m_configpkgTranslationService.Translate(GlobalTranslationId, ConfigpkgLanguageEnum.English);
                }
                return m_englishText;
            }
            set
            {
                m_englishText = value;
            }
        }
        public string GlobalTranslationId { get; set; }
        public bool IfTranslated { get; set; }
        public string Language
        {
            get
            {
                // With no language service, the property returns whatever was assigned, or empty.
                if (string.IsNullOrWhiteSpace(m_language) && m_configpkgLanguageService != null)
                {
                    // The language list is fetched twice, once for this test and once for the
                    // lookup. For example, if LanguageEnum is 3 and no language's enum casts to 3,
                    // the field stays empty and the search repeats on the next read.
                    if (m_configpkgLanguageService.ListAllPossibleConfigpkgLanguages()
                        .Any(c => (int)c.ConfigpkgLanguageEnum == LanguageEnum))
                    {
                        m_language = m_configpkgLanguageService.ListAllPossibleConfigpkgLanguages()
                            .Where(c => (int)c.ConfigpkgLanguageEnum == LanguageEnum)
                            .Select(c => c.DisplayName)
                            .FirstOrDefault();
                    }
                }
                return m_language;
            }
            set
            {
                m_language = value;
            }
        }
        public int LanguageEnum { get; set; }
        public int OrderingPriority { get; set; }
        public string OwnerComponent
        {
            get
            {
                // A null connected component gives an empty description, which is looked up again
                // on every read.
                if (string.IsNullOrWhiteSpace(m_ownerComponent))
                {
                    m_ownerComponent = FetchComponentDescription(m_connectedComponent);
                }
                return m_ownerComponent;
            }
            set
            {
                m_ownerComponent = value;
            }
        }
        public string OwnerStep
        {
            get
            {
                if (string.IsNullOrWhiteSpace(m_ownerStep))
                {
                    m_ownerStep = FetchStepDescription(m_connectedComponent);
                }
                return m_ownerStep;
            }
            set
            {
                m_ownerStep = value;
            }
        }
        /// <summary>
        /// A component that is itself a step is its own connected step. Otherwise its ParentStep is
        /// returned, which may be null.
        /// </summary>
        public IWizardStep FetchConnectedStep()
        {
            if (m_connectedComponent == null)
            {
                return null;
            }
            return m_connectedComponent is IWizardStep ? (IWizardStep)m_connectedComponent : m_connectedComponent.ParentStep;
        }
        public string TranslationId { get; set; }
        public DateTime TranslationTimestamp { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// The text is built from the localized descriptor template, with the display name and
        /// Identyfier as arguments 0 and 1.
        /// </summary>
        protected string FetchComponentDescription(IWizardComponent component)
        {
            if (component == null)
            {
                return string.Empty;
            }
            return string.Format(
                LanguageResources.LOCALIZED_WIZARDSTEPCOMPONENTDESCRIPTOR,
                component.DisplayName,
                component.Identyfier
                );
        }
        protected string FetchStepDescription(IWizardComponent component)
        {
            if (component == null)
            {
                return string.Empty;
            }
            // A step has no owning step to name, so its step description is empty, even though
            // FetchConnectedStep returns the step itself.
            if (component is IWizardStep)
            {
                return string.Empty;
            }
            if (component.ParentStep == null)
            {
                return string.Empty;
            }
            return component.ParentStep.DisplayName;
        }
    }
}
