/*
 * Keeps a bindable list of software sets built from package data, with a localized header and a
 * localized display name for each entry. Configure replaces the list with the available inputs and
 * sets HasSoftwareSets. The localization provider's LanguageChanging event runs the same text
 * logic again on the header and on every existing entry. Dispose detaches that handler and empties
 * the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UnicosLoader.Models;
using Core.Lib.ViewModel;

namespace FirmwareManager.FirmwareLoader
{
    public class PackageSoftwareSetsViewModel : BaseViewModel, IPackageSoftwareSetsViewModel, IDisposable
    {
        private readonly ILocalizationProvider _localizationProvider;
        private bool _hasSoftwareSets;
        private string _softwareSetsSelectionHeader;
        /// <summary>
        /// Created once and never replaced, so a view bound to SoftwareSets keeps the same
        /// collection; Configure and Dispose only clear and refill it.
        /// </summary>
        private readonly ObservableCollection<SoftwareSet> _softwareSets;

        public PackageSoftwareSetsViewModel(ILocalizationProvider localizationProvider)
        {
            _localizationProvider = localizationProvider;
            _softwareSets = new ObservableCollection<SoftwareSet>();
            // Subscribing here means the provider holds a reference to this view model until
            // Dispose removes the handler.
            _localizationProvider.LanguageChanging += OnLanguageChanging;
            // The list is still empty at this point, so this call only fills the header.
            UpdateTexts();
        }

        public bool HasSoftwareSets
        {
            get { return _hasSoftwareSets; }
            set
            {
                // Skipping equal values means bindings are notified only on a real change.
                if (value == _hasSoftwareSets)
                    return;

                _hasSoftwareSets = value;
                NotifyPropertyChanged(nameof(HasSoftwareSets));
            }
        }

        public ObservableCollection<SoftwareSet> SoftwareSets
        {
            get { return _softwareSets; }
        }

        public string SoftwareSetsSelectionHeader
        {
            get { return _softwareSetsSelectionHeader; }
            set
            {
                if (value == _softwareSetsSelectionHeader)
                    return;

                _softwareSetsSelectionHeader = value;
                NotifyPropertyChanged(nameof(SoftwareSetsSelectionHeader));
            }
        }

        public void Configure(IList<SoftwareSetInfo> softwareSets)
        {
            // Cleared first so each call replaces earlier entries rather than appending to them,
            // including when the input is null or has nothing available.
            SoftwareSets.Clear();

            // A null argument yields null here instead of throwing, and only entries with
            // IsAvailable set are kept; for example, three inputs with one unavailable give two
            // list items.
            List<SoftwareSetInfo> availableSoftwareSets = softwareSets?
                .Where(x => x.IsAvailable)
                .ToList();

            if (availableSoftwareSets == null || availableSoftwareSets.Count == 0)
            {
                HasSoftwareSets = false;
                return;
            }

            foreach (SoftwareSetInfo softwareSet in availableSoftwareSets)
            {
                SoftwareSets.Add(CreateSoftwareSet(softwareSet));
            }

            HasSoftwareSets = SoftwareSets.Count > 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_localizationProvider != null)
                {
                    // Detaching the handler stops later language changes from calling UpdateTexts
                    // on a disposed object.
                    _localizationProvider.LanguageChanging -= OnLanguageChanging;
                }

                SoftwareSets.Clear();
            }
        }

        private SoftwareSet CreateSoftwareSet(SoftwareSetInfo softwareSet)
        {
            var item = new SoftwareSet(
                softwareSet.Description,
                softwareSet.Number,
                softwareSet.IsDefault,
                softwareSet.IsDefault,
                string.Empty);
            // The localized Name is set right after construction, through the same method
            // UpdateTexts uses.
            AttachDisplayName(item);
            return item;
        }

        private void UpdateTexts()
        {
            SoftwareSetsSelectionHeader = _localizationProvider.GetTranslation("SOFTWARE.SELECTED_VERSIONS");

            // Existing entries are relabeled in place, so their names follow the new language
            // without the list being rebuilt.
            foreach (SoftwareSet softwareSet in SoftwareSets)
            {
                AttachDisplayName(softwareSet);
            }
        }

        private void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            UpdateTexts();
        }

        private void AttachDisplayName(SoftwareSet softwareSet)
        {
            // The name joins translations with the item's Id: if the version label translates to
            // Version and the default label to Default, Id 2 marked default gives "Version (2)
            // Default", otherwise "Version (2)".
            string versionLabel = _localizationProvider.GetTranslation("SOFTWARE.VERSION");

            if (softwareSet.IsDefault)
            {
                string defaultLabel = _localizationProvider.GetTranslation("SOFTWARE.VERSIONS_DEFAULT");
                softwareSet.Name = string.Format("{0} ({1}) {2}", versionLabel, softwareSet.Id, defaultLabel);
            }
            else
            {
                softwareSet.Name = string.Format("{0} ({1})", versionLabel, softwareSet.Id);
            }
        }
    }
}
