/*
 * Backs a drive status window by binding itself as the data context of a StatusInfoView and
 * keeping eight observable lists of status items: product, application, option and embedded, each
 * as a main list and an "All" list. It reads comma-separated code lists from the drive adapter
 * container and turns them into items through the ReadItem that a derived class supplies, which
 * also provides DriveProperties and the license text. From these it decides which view panels to
 * collapse, opens dialogs for the full lists and the license text, and re-translates item texts
 * when the language changes. The constructor subscribes to LanguageChanging, and Dispose, reached
 * through the view's dispose callback, unsubscribes and empties the lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Lib.ViewModel;
using Core.Modules.StatusWindow.View;
using Core.Modules.StatusWindow.ViewModel;
using Core.UserControls.Dialogs;

namespace Core.Modules.StatusWindow
{
    public abstract class DriveStatusBaseViewModel : BaseViewModel
    {
        /// <summary>
        /// Fallback code lists used by the Read*InfoCodes methods when the adapter item is missing
        /// or yields no parsable codes; the constructor sets each one to an empty array.
        /// </summary>
        internal readonly DevInfoCode[] applCodeList;
        internal readonly DevInfoCode[] prodCodeList;
        internal readonly DevInfoCode[] prodMore;
        private ObservableCollection<StatusDeviceItem> application;
        /// <summary>
        /// The "All" collections are the ones the ShowMoreAbout methods open in a dialog, and
        /// SelectVisiblePanels checks the option and embedded ones for emptiness.
        /// </summary>
        private ObservableCollection<StatusDeviceItem> applicationAll;
        private string driveNameTitle;
        private ObservableCollection<StatusDeviceItem> embedded;
        private ObservableCollection<StatusDeviceItem> embeddedAll;
        private bool isUserUnlockedOnDrive;
        private ObservableCollection<StatusDeviceItem> option;
        private ObservableCollection<StatusDeviceItem> optionAll;
        private ObservableCollection<StatusDeviceItem> product;
        private ObservableCollection<StatusDeviceItem> productAll;
        private string userUnlockedTooltip;

        /// <summary>
        /// Order matters: the collections are created before RegisterEvents binds this object as
        /// the view's data context, so the bindings never see null lists, and the language handler
        /// is attached last, once everything it touches exists.
        /// </summary>
        protected DriveStatusBaseViewModel(StatusInfoView statusView, ILocalizationProvider localizationProvider, ICustomLogger logger, IDriveAdapterContainer driveAdapterContainer)
        {
            this.statusView = statusView;
            LocalizationProvider = localizationProvider;
            Logger = logger;
            DriveAdapterContainer = driveAdapterContainer;
            applCodeList = new DevInfoCode[0];
            prodCodeList = new DevInfoCode[0];
            prodMore = new DevInfoCode[0];
            InitializeCollections();
            RegisterEvents();
            LocalizationProvider.LanguageChanging += OnLocalizationProvider_LanguageChanging;
        }

        public ObservableCollection<StatusDeviceItem> ApplicationItems
        {
            get
            {
                return application;
            }
            set
            {
                application = value;
            }
        }

        public ObservableCollection<StatusDeviceItem> ApplicationItemsAll
        {
            get
            {
                return applicationAll;
            }
            set
            {
                applicationAll = value;
            }
        }

        public string DriveNameTitle
        {
            get
            {
                return driveNameTitle;
            }
            protected set
            {
                driveNameTitle = value;
            }
        }

        public ObservableCollection<StatusDeviceItem> EmbeddedItems
        {
            get
            {
                return embedded;
            }
            set
            {
                embedded = value;
            }
        }

        public ObservableCollection<StatusDeviceItem> EmbeddedItemsAll
        {
            get
            {
                return embeddedAll;
            }
            set
            {
                embeddedAll = value;
            }
        }

        public bool IsUserUnlockedOnDrive
        {
            get
            {
                return isUserUnlockedOnDrive;
            }
            protected set
            {
                isUserUnlockedOnDrive = value;
            }
        }

        public ObservableCollection<StatusDeviceItem> OptionItems
        {
            get
            {
                return option;
            }
            set
            {
                option = value;
            }
        }

        public ObservableCollection<StatusDeviceItem> OptionItemsAll
        {
            get
            {
                return optionAll;
            }
            set
            {
                optionAll = value;
            }
        }

        public ObservableCollection<StatusDeviceItem> ProductItems
        {
            get
            {
                return product;
            }
            set
            {
                product = value;
            }
        }

        public ObservableCollection<StatusDeviceItem> ProductItemsAll
        {
            get
            {
                return productAll;
            }
            set
            {
                productAll = value;
            }
        }

        public string UserUnlockedTooltip
        {
            get
            {
                return userUnlockedTooltip;
            }
            protected set
            {
                userUnlockedTooltip = value;
            }
        }

        /// <summary>
        /// Passes the derived class's license text to ShowInfo; an empty or null text is shown as
        /// the "language_n_a" translation instead.
        /// </summary>
        public void ShowLicenseInfo()
        {
            ShowInfo(ReadLicenseInformation(), "sts_license_information");
        }

        public void ShowMoreAboutEmbedded()
        {
            ShowStatusList(EmbeddedItemsAll);
        }

        public void ShowMoreAboutOptions()
        {
            ShowStatusList(OptionItemsAll);
        }

        public void ShowMoreAboutProducts()
        {
            ShowStatusList(ProductItemsAll);
        }

        public IView View
        {
            get
            {
                return statusView;
            }
        }

        protected IDriveAdapterContainer DriveAdapterContainer { get; private set; }

        protected ILocalizationProvider LocalizationProvider { get; private set; }

        protected ICustomLogger Logger { get; private set; }

        protected StatusInfoView statusView { get; private set; }

        protected abstract DriveProperties DriveProperties { get; }

        /// <summary>
        /// A null key returns an empty string without calling the provider; any other key is looked
        /// up as given.
        /// </summary>
        internal string GetLanguageText(string keyId)
        {
            if (keyId == null)
            {
                return "";
            }
            var empty = "" + keyId;
            return LocalizationProvider.GetTranslation(empty);
        }

        /// <summary>
        /// Static, so it depends only on the collection passed in, which becomes the dialog's data
        /// context with a single OK button.
        /// </summary>
        protected static void ShowStatusList(object context)
        {
            var statusListDialog = new StatusListDialog();
            statusListDialog.DataContext = context;
            statusListDialog.ShowButtons = Core.Lib.Interface.DialogEnums.ButtonShowType.Ok;
            statusListDialog.CreateCustomWindow(null, true, true);
        }

        protected internal abstract StatusDeviceItem ReadItem(DevInfoCode code);

        protected abstract string ReadLicenseInformation();

        /// <summary>
        /// Returns a new collection on every call, even for null or empty input, so callers can
        /// assign the result without a null check. Codes keep their order, and codes for which
        /// ReadItem returns null are dropped; for example, codes [A, B, C] with B unreadable give
        /// [itemA, itemC].
        /// </summary>
        protected internal ObservableCollection<StatusDeviceItem> CreateStatusDevices(List<DevInfoCode> codes)
        {
            var result = new ObservableCollection<StatusDeviceItem>();
            if (codes is null)
            {
                return result;
            }

            if (codes.Count == 0)
            {
                return result;
            }

            foreach (var code in codes)
            {
                var item = ReadItem(code);
                if (item != null)
                {
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// The fallback list is used only when parsing produced nothing, so an adapter value made
        /// only of non-numeric tokens behaves like a missing value.
        /// </summary>
        protected internal List<DevInfoCode> ReadApplicationInfoCodes()
        {
            var result = ReadCodes("ApplicationInfoCodes");
            if (result.Count == 0)
            {
                result.AddRange(applCodeList);
            }

            return result;
        }

        /// <summary>
        /// Looks up itemKey for the current DriveProperties, splits it on commas and keeps each
        /// token that parses as an unsigned integer. For example, "3,x,7" gives codes 3 and 7, and
        /// a null or empty value gives an empty list.
        /// </summary>
        protected internal List<DevInfoCode> ReadCodes(string itemKey)
        {
            var result = new List<DevInfoCode>();
            var value = DriveAdapterContainer.FindItem(DriveProperties, null, itemKey);
            if (string.IsNullOrEmpty(value))
            {
                return result;
            }

            foreach (var codeText in value.Split(','))
            {
                if (uint.TryParse(codeText, out var code))
                {
                    result.Add((DevInfoCode)(int)code);
                }
            }

            return result;
        }

        protected internal List<DevInfoCode> ReadProductInfoCodes()
        {
            var result = ReadCodes("ProductInfoCodes");
            if (result.Count == 0)
            {
                result.AddRange(prodCodeList);
            }

            return result;
        }

        protected internal List<DevInfoCode> ReadProductInfoMoreCodes()
        {
            var result = ReadCodes("ProductInfoMoreCodes");
            if (result.Count == 0)
            {
                result.AddRange(prodMore);
            }

            return result;
        }

        /// <summary>
        /// Assumes InitializeCollections has run; the setters accept null, and a null list would
        /// make Clear throw here.
        /// </summary>
        protected virtual void ClearStatusLists()
        {
            ProductItems.Clear();
            ProductItemsAll.Clear();
            ApplicationItems.Clear();
            ApplicationItemsAll.Clear();
            OptionItems.Clear();
            OptionItemsAll.Clear();
            EmbeddedItems.Clear();
            EmbeddedItemsAll.Clear();
        }

        /// <summary>
        /// Nulling LocalizationProvider after unsubscribing means a second call skips the
        /// unsubscribe step, while the lists are cleared again each time.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (LocalizationProvider != null)
            {
                LocalizationProvider.LanguageChanging -= OnLocalizationProvider_LanguageChanging;
                LocalizationProvider = null;
            }

            ClearStatusLists();
        }

        protected void InitializeCollections()
        {
            ProductItems = new ObservableCollection<StatusDeviceItem>();
            ProductItemsAll = new ObservableCollection<StatusDeviceItem>();
            ApplicationItems = new ObservableCollection<StatusDeviceItem>();
            ApplicationItemsAll = new ObservableCollection<StatusDeviceItem>();
            EmbeddedItems = new ObservableCollection<StatusDeviceItem>();
            EmbeddedItemsAll = new ObservableCollection<StatusDeviceItem>();
            OptionItems = new ObservableCollection<StatusDeviceItem>();
            OptionItemsAll = new ObservableCollection<StatusDeviceItem>();
        }

        /// <summary>
        /// Re-translates item texts from each item's KeyId, but only for the product lists and the
        /// main application list; the option, embedded and application "All" lists keep their
        /// texts. It then refreshes the two fixed labels on the view.
        /// </summary>
        protected virtual void OnLocalizationProvider_LanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            UpdateItemTexts(ProductItems);
            UpdateItemTexts(ProductItemsAll);
            UpdateItemTexts(ApplicationItems);

            statusView.DriveNameTitle.Text = GetLanguageText("sts_module_product");
            statusView.SetName.Content = GetLanguageText("sts_set_name");
        }

        /// <summary>
        /// Hides a panel and its "more" control when the adapter value for that panel's key equals
        /// a fixed literal, using an ordinal, case-insensitive comparison. Because the last two
        /// checks read OptionItemsAll and EmbeddedItemsAll, call this only after those lists are
        /// filled, or their "more" controls will always be collapsed.
        /// </summary>
        protected void SelectVisiblePanels()
        {
            if (IsItemValueMatching("ProductInfoLicenseCodes"))
            {
                statusView.panelProducts.Visibility = Visibility.Collapsed;
                statusView.ProductsMore.Visibility = Visibility.Collapsed;
                statusView.ProductsLicense.Visibility = Visibility.Collapsed;
            }

            // The key checked here is the same one ReadApplicationInfoCodes parses, so a value
            // that collapses this panel also yields no numeric codes from that key.
            if (IsItemValueMatching("ApplicationInfoCodes"))
            {
                statusView.panelApplication.Visibility = Visibility.Collapsed;
                statusView.ApplicationMore.Visibility = Visibility.Collapsed;
            }

            if (IsItemValueMatching("OptionCodes"))
            {
                statusView.panelOption.Visibility = Visibility.Collapsed;
                statusView.OptionsMore.Visibility = Visibility.Collapsed;
            }

            if (IsItemValueMatching("EmbeddedInfoCodes"))
            {
                statusView.panelEthernet.Visibility = Visibility.Collapsed;
                statusView.EmbeddedMore.Visibility = Visibility.Collapsed;
            }

            // Set unconditionally, unlike the option and embedded "more" controls below, which
            // depend on their lists' counts.
            statusView.ProductMoreVisibility = Visibility.Visible;

            if (OptionItemsAll.Count == 0)
            {
                statusView.OptionsMore.Visibility = Visibility.Collapsed;
            }

            if (EmbeddedItemsAll.Count == 0)
            {
                statusView.EmbeddedMore.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Replaces a null or empty message with the "language_n_a" translation, so the dialog is
        /// never blank. The title is translated from the key, and ShowDialog blocks until the
        /// dialog closes.
        /// </summary>
        protected void ShowInfo(string message, string titleTranslationKey)
        {
            var text = message;
            if (string.IsNullOrEmpty(message))
            {
                text = LocalizationProvider.GetTranslation("language_n_a");
            }

            var applicationInfoView = new ApplicationInfoView(text);
            applicationInfoView.DialogTitle = LocalizationProvider.GetTranslation(titleTranslationKey);
            applicationInfoView.ShowButtons = Core.Lib.Interface.DialogEnums.ButtonShowType.Ok;
            applicationInfoView.ShowDialog();
        }

        /// <summary>
        /// Writes into the existing items, so the collections are not replaced and the bound views
        /// stay attached to the same instances.
        /// </summary>
        private void UpdateItemTexts(IEnumerable<StatusDeviceItem> items)
        {
            foreach (var item in items)
            {
                item.Text = GetLanguageText(item.KeyId);
            }
        }

        /// <summary>
        /// With no view there is nothing to bind, so the data context, active flag and dispose
        /// callback are left unset.
        /// </summary>
        private void RegisterEvents()
        {
            if (statusView == null)
            {
                return;
            }

            statusView.DataContext = this;
            statusView.IsActive = true;
            statusView.Dispose = ViewDispose;
        }

        /// <summary>
        /// Returns false when the adapter item is missing, because a null string compares as less
        /// than any non-null string.
        /// </summary>
        private bool IsItemValueMatching(string itemKey)
        {
            return string.Compare(DriveAdapterContainer.FindItem(DriveProperties, null, itemKey), "8.0.140", StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Detaches the view from this object before disposing it, so bindings stop reading lists
        /// that Dispose is about to clear; the callback's return value is always null.
        /// </summary>
        private object ViewDispose()
        {
            statusView.DataContext = null;
            Dispose();
            return null;
        }
    }
}
