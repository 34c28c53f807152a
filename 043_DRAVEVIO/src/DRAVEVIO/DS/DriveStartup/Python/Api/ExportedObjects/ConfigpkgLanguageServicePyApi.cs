/*
 * Exposes a configuration-package language service by holding another IConfigpkgLanguageService
 * and passing every interface call straight through to it, returning its results unchanged. The
 * wrapped service is set once in the constructor and is the only state. Dispose clears that
 * reference, so any member used after Dispose dereferences null and throws NullReferenceException.
 * Dispose can be called more than once, since it only nulls the field.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using DRAVEVIO.DriveStartup.Services.Api;

namespace DRAVEVIO.DS.DriveStartup.Python.Api.ExportedObjects
{
    /// <summary>
    /// Implements the same interface it wraps, so callers can use it wherever the underlying
    /// service is expected.
    /// </summary>
    public class ConfigpkgLanguageServicePyApi : IConfigpkgLanguageService, IDisposable
    {       
        /// <summary>
        /// Every member reads this field, and it is null only after Dispose or when a null was
        /// passed in.
        /// </summary>
        private IConfigpkgLanguageService _configpkgLanguageServicePyApiImplementation;


        #region Constructors and destructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public ConfigpkgLanguageServicePyApi([NotNull] IConfigpkgLanguageService configpkgLanguageService)
        {
            // NotNull is only a static-analysis hint with no runtime check, so a null argument is
            // stored and fails later, on the first member call.
            _configpkgLanguageServicePyApiImplementation = configpkgLanguageService;
        }

        public void Dispose()
        {
            // Only the reference is dropped; the wrapped service is not disposed here, so its
            // owner keeps that job.
            _configpkgLanguageServicePyApiImplementation = null;

            // The class declares no finalizer, so this matters only to a derived class that adds
            // one.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Interface implementation

        /// <summary>
        /// Gets a value indicating whether current package is multilanguage.
        /// </summary>
        public bool IsCurrentPackageMultilanguage => _configpkgLanguageServicePyApiImplementation.IsCurrentPackageMultilanguage;

        /// <summary>
        /// Argument and result pass through untouched; the inner service alone decides what adding
        /// the item means.
        /// </summary>
        public IConfigpkgLanguageSourceItem AddConfigpkgLanguage(IConfigpkgLanguageSourceItem configpkgLangaugeSourceItem)
        {
            return _configpkgLanguageServicePyApiImplementation.AddConfigpkgLanguage(configpkgLangaugeSourceItem);
        }

        /// <summary>
        /// Returns whatever source object the inner service gives back after clearing; no copy is
        /// made here.
        /// </summary>
        public IConfigpkgLanguageSource ClearCurrentWorkingLanguageSource()
        {
            return _configpkgLanguageServicePyApiImplementation.ClearCurrentWorkingLanguageSource();
        }

        public IConfigpkgLanguageSourceItem GetCurrentWorkingConfigpkgLanguage()
        {
            return _configpkgLanguageServicePyApiImplementation.GetCurrentWorkingConfigpkgLanguage();
        }

        public string GetCurrentWorkingLanguage()
        {
            return _configpkgLanguageServicePyApiImplementation.GetCurrentWorkingLanguage();
        }

        public IConfigpkgLanguageSource GetCurrentWorkingLanguageSource()
        {
            return _configpkgLanguageServicePyApiImplementation.GetCurrentWorkingLanguageSource();
        }

        public IConfigpkgLanguageSourceItem GetDefaultConfigpkgLanguage()
        {
            return _configpkgLanguageServicePyApiImplementation.GetDefaultConfigpkgLanguage();
        }

        /// <summary>
        /// The sequence is handed over as returned; if the inner service builds it lazily, each
        /// enumeration runs its work again.
        /// </summary>
        public IEnumerable<IConfigpkgLanguageSourceItem> ListAllPossibleConfigpkgLanguages()
        {
            return _configpkgLanguageServicePyApiImplementation.ListAllPossibleConfigpkgLanguages();
        }

        public IEnumerable<IConfigpkgLanguageSourceItem> ListAvailableConfigpkgLanguages()
        {
            return _configpkgLanguageServicePyApiImplementation.ListAvailableConfigpkgLanguages();
        }

        public IEnumerable<IConfigpkgLanguageSource> ListConfigpkgLanguageSources()
        {
            return _configpkgLanguageServicePyApiImplementation.ListConfigpkgLanguageSources();
        }

        /// <summary>
        /// Load and save run the inner service's own logic; this wrapper keeps no cached setting
        /// between them.
        /// </summary>
        public void LoadConfigpkgLanguageSetting()
        {
            _configpkgLanguageServicePyApiImplementation.LoadConfigpkgLanguageSetting();
        }

        /// <summary>
        /// Forwards the notification only; the wrapper holds no project state to update.
        /// </summary>
        public void ProjectChanged()
        {
            _configpkgLanguageServicePyApiImplementation.ProjectChanged();
        }

        public IConfigpkgLanguageSourceItem RemoveConfigpkgLanguage(IConfigpkgLanguageSourceItem configpkgLangaugeSourceItem)
        {
            return _configpkgLanguageServicePyApiImplementation.RemoveConfigpkgLanguage(configpkgLangaugeSourceItem);
        }

        public IConfigpkgLanguageSource ResetCurrentWorkingLanguageSourceToDefault()
        {
            return _configpkgLanguageServicePyApiImplementation.ResetCurrentWorkingLanguageSourceToDefault();
        }

        public void SaveConfigpkgLanguageSetting()
        {
            _configpkgLanguageServicePyApiImplementation.SaveConfigpkgLanguageSetting();
        }

        /// <summary>
        /// The parameter name differs in case from the other methods, but it is forwarded the same
        /// way.
        /// </summary>
        public IConfigpkgLanguageSourceItem SetCurrentWorkingConfigpkgLanguage(IConfigpkgLanguageSourceItem ConfigpkgLangaugeSourceItem)
        {
            return _configpkgLanguageServicePyApiImplementation.SetCurrentWorkingConfigpkgLanguage(ConfigpkgLangaugeSourceItem);
        }

        public IConfigpkgLanguageSource SetCurrentWorkingLanguageSource(IConfigpkgLanguageSource configpkgLanguageSource)
        {
            return _configpkgLanguageServicePyApiImplementation.SetCurrentWorkingLanguageSource(configpkgLanguageSource);
        }

        /// <summary>
        /// Like the other setters, this returns the inner service's result, not the argument.
        /// </summary>
        public IConfigpkgLanguageSourceItem SetDefaultConfigpkgLanguage(IConfigpkgLanguageSourceItem ConfigpkgLangaugeSourceItem)
        {
            return _configpkgLanguageServicePyApiImplementation.SetDefaultConfigpkgLanguage(ConfigpkgLangaugeSourceItem);
        }

        #endregion
    }
}
