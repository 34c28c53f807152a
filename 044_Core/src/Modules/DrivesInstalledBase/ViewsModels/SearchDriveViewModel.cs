/*
 * Holds the drive details shown by a search view and exposes them as bindable properties that
 * raise change notifications. The constructor binds itself to the view and gives it a dispose
 * hook. InitializeData then copies one drive structure into text properties and three collections,
 * deriving a warranty status and normalizing dates as it goes. Service history rows are created
 * through the Unity container, and translations come from the localization provider.
 * InitializeData therefore needs both and must run before Dispose, which releases them along with
 * the stored structure.
 */
using DRAVEVIO.Drives.DriveBase;
using DRAVEVIO.Drives.DriveBase.DataContracts.Component;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Modules.DrivesInstalledBase.Models;
using Core.Modules.DrivesInstalledBase.Views;
using Core.UserControls;
using Unity;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows;

namespace Core.Modules.DrivesInstalledBase.ViewsModels
{
    using ViewModels;
    internal class SearchDriveViewModel : IViewModel, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Public fields back CommissioningDate and Industry. Writing them directly skips
        /// PropertyChanged, so bindings keep showing the old value until the property setter is
        /// used.
        /// </summary>
        public string commissioningDate;
        public string industry;

        private string application;
        /// <summary>
        /// The constructor does not set components or recommendedService, so Components and
        /// RecommendedService stay null until InitializeData finds matching source data.
        /// </summary>
        private ObservableCollection<Components> components;
        private IUnityContainer _container;
        private string deliveryDate;
        private DIBDriveStructure dibDriveStructure;
        private string driveStatus;
        private string endOfExtendedWarranty;
        private string endOfStandartWarranty;
        private bool isDisposed;
        private LocalizationProvider localizationProvider;
        private string longTypeCode;
        private string manufacturer;
        private string manufacturingDate;
        private ObservableCollection<RecommendedService> recommendedService;
        private int selectedIndex;
        private string serialNumber;
        private ObservableCollection<ServiceHistory> serviceHistoryData;
        private string shortTypeCode;
        private SearchDriveView view;
        private string warrantyStatus;

        public SearchDriveViewModel(SearchDriveView view, LocalizationProvider localizationProvider, IUnityContainer container)
        {
            // Text fields start empty and the structure starts as DIBDriveStructure.Empty, so
            // bindings read empty text rather than null before InitializeData runs.
            commissioningDate = string.Empty;
            industry = string.Empty;
            application = string.Empty;
            deliveryDate = string.Empty;
            dibDriveStructure = DIBDriveStructure.Empty;
            driveStatus = string.Empty;
            endOfExtendedWarranty = string.Empty;
            endOfStandartWarranty = string.Empty;
            longTypeCode = string.Empty;
            manufacturer = string.Empty;
            manufacturingDate = string.Empty;
            serialNumber = string.Empty;
            serviceHistoryData = new ObservableCollection<ServiceHistory>();
            shortTypeCode = string.Empty;
            warrantyStatus = string.Empty;

            _container = container;
            this.localizationProvider = localizationProvider;
            this.view = view;

            // Without a view the fields above are still stored, but nothing binds to this model
            // and no dispose hook or close check is installed.
            if (view == null)
                return;

            view.DataContext = this;
            view.IsActive = true;

            // The view calls this hook when it closes. DataContext is cleared first so its
            // bindings detach before the model releases its state; the hook always returns null.
            view.Dispose = () =>
            {
                view.DataContext = null;
                Dispose();
                return null;
            };

            // This model never vetoes closing the view.
            view.CanClose = () => true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Application
        {
            get => application;
            set { application = value; OnPropertyChanged(nameof(Application)); }
        }

        public string CommissioningDate
        {
            get => commissioningDate;
            set { commissioningDate = value; OnPropertyChanged(nameof(CommissioningDate)); }
        }

        public ObservableCollection<Components> Components
        {
            get => components;
            set { components = value; OnPropertyChanged(nameof(Components)); }
        }

        public string DeliveryDate
        {
            get => deliveryDate;
            set { deliveryDate = value; OnPropertyChanged(nameof(DeliveryDate)); }
        }

        public string DriveStatus
        {
            get => driveStatus;
            set { driveStatus = value; OnPropertyChanged(nameof(DriveStatus)); }
        }

        public string EndOfExtendedWarranty
        {
            get => endOfExtendedWarranty;
            set { endOfExtendedWarranty = value; OnPropertyChanged(nameof(EndOfExtendedWarranty)); }
        }

        public string EndOfStandartWarranty
        {
            get => endOfStandartWarranty;
            set { endOfStandartWarranty = value; OnPropertyChanged(nameof(EndOfStandartWarranty)); }
        }

        public string Industry
        {
            get => industry;
            set { industry = value; OnPropertyChanged(nameof(Industry)); }
        }

        public string LongTypeCode
        {
            get => longTypeCode;
            set { longTypeCode = value; OnPropertyChanged(nameof(LongTypeCode)); }
        }

        public string Manufacturer
        {
            get => manufacturer;
            set { manufacturer = value; OnPropertyChanged(nameof(Manufacturer)); }
        }

        public string ManufacturingDate
        {
            get => manufacturingDate;
            set { manufacturingDate = value; OnPropertyChanged(nameof(ManufacturingDate)); }
        }

        public ObservableCollection<RecommendedService> RecommendedService
        {
            get => recommendedService;
            set { recommendedService = value; OnPropertyChanged(nameof(RecommendedService)); }
        }

        public int SelectedIndex
        {
            get => selectedIndex;
            set { selectedIndex = value; OnPropertyChanged(nameof(SelectedIndex)); }
        }

        /// <summary>
        /// Always empty text; this model keeps no state to restore.
        /// </summary>
        public string SerializedState => string.Empty;

        public string SerialNumber
        {
            get => serialNumber;
            set { serialNumber = value; OnPropertyChanged(nameof(SerialNumber)); }
        }

        public ObservableCollection<ServiceHistory> ServiceHistoryData
        {
            get => serviceHistoryData;
            set { serviceHistoryData = value; OnPropertyChanged(nameof(ServiceHistoryData)); }
        }

        public string ShortTypeCode
        {
            get => shortTypeCode;
            set { shortTypeCode = value; OnPropertyChanged(nameof(ShortTypeCode)); }
        }

        /// <summary>
        /// Returns null after Dispose, which clears the view reference.
        /// </summary>
        public IView View => view;

        public string WarrantyStatus
        {
            get => warrantyStatus;
            set { warrantyStatus = value; OnPropertyChanged(nameof(WarrantyStatus)); }
        }

        /// <summary>
        /// Repeated calls do nothing after the first, because Dispose(bool) checks isDisposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        public void InitializeData(DIBDriveStructure dibDriveStructure)
        {
            // The argument is stored even when null, and Dispose later calls Dispose on whatever
            // is stored here.
            this.dibDriveStructure = dibDriveStructure;

            // Drive fields are overwritten only when a drive is present; otherwise their previous
            // values stay. Each value has null replaced by empty text before the string cast.
            if (dibDriveStructure?.Drive != null)
            {
                SerialNumber = (string)(dibDriveStructure?.Drive?.SerialNumber ?? "");
                ShortTypeCode = (string)(dibDriveStructure?.Drive?.ShortTypeCode ?? "");
                LongTypeCode = (string)(dibDriveStructure?.Drive?.LongTypeCode ?? "");
                Manufacturer = (string)(dibDriveStructure?.Drive?.ManufacturerGUID ?? "");
                ManufacturingDate = (string)(dibDriveStructure?.Drive?.ManufacturingDate ?? "");
                DeliveryDate = (string)(dibDriveStructure?.Drive?.DeliveryDate ?? "");
                CommissioningDate = (string)(dibDriveStructure?.Drive?.CommissioningDate ?? "");
                DriveStatus = (string)(dibDriveStructure?.Drive?.DriveStatus ?? "");
                EndOfStandartWarranty = (string)(dibDriveStructure?.Drive?.StandardWarrantyEnd ?? "");
                EndOfExtendedWarranty = (string)(dibDriveStructure?.Drive?.AdditionalWarrantyEnd ?? "");


                try
                {
                    // Convert.ToDateTime parses in the current culture. An end date that is today
                    // or later gives the standard label, and a past one gives the extended label;
                    // the choice reads only the standard end date.
                    if (Convert.ToDateTime(EndOfStandartWarranty) >= DateTime.Now)
                    {
                        WarrantyStatus = (string)localizationProvider.GetTranslation("28_WarrantyStatus_Standard");
                    }
                    else
                    {
                        WarrantyStatus = (string)localizationProvider.GetTranslation("28_WarrantyStatus_Extended");
                    }
                }
                catch
                {
                    // Empty or unparseable text makes Convert.ToDateTime throw, so an empty end
                    // date leaves the status empty. Any other exception inside the try, such as
                    // one from a missing provider, also lands here.
                    WarrantyStatus = "";
                }

                // A missing end customer sets the industry to empty text rather than keeping the
                // previous value.
                if (dibDriveStructure?.Drive?.EndCustomer != null)
                {
                    Industry = (string)(dibDriveStructure?.Drive?.EndCustomer?.IndustrySegment ?? "");
                }
                else
                {
                    Industry = "";
                }

                Application = (string)(dibDriveStructure?.Drive?.ApplicationCode ?? "");

                if (dibDriveStructure?.Drive?.PMKits != null)
                {
                    // A fresh collection replaces the old one, so the setter raises one change for
                    // the whole list. Without PMKits the previous list stays.
                    RecommendedService = new ObservableCollection<RecommendedService>();

                    foreach (var r in dibDriveStructure.Drive.PMKits)
                    {
                        var item = new RecommendedService();
                        item.Code = (string)r.MaterialCode;
                        item.Description = (string)r.Description;
                        item.Type = (string)r.Type;
                        var time = r.EstimatedHours;
                        // EstimatedHours is shown with its default ToString formatting.
                        item.EstHours = time.ToString();

                        RecommendedService.Add(item);
                    }
                }
            }

            // History is read even when Drive is null.
            if (dibDriveStructure?.DriveHistory != null)
            {
                ServiceHistoryData = new ObservableCollection<ServiceHistory>();

                foreach (var dh in dibDriveStructure.DriveHistory)
                {
                    // Rows come from the container rather than from new, so this step needs the
                    // container that Dispose sets to null.
                    var siteActivity = _container.Resolve<ServiceHistory>();

                    siteActivity.Serial = (string)dh.SerialNumber;
                    siteActivity.Event = (string)dh.EventType;
                    // ReportingDate is formatted as a short date in the thread's current culture.
                    // Created instead goes through GetNormalizedDate, which expects text.
                    siteActivity.Date = (string)dh.ReportingDate.ToString("d", Thread.CurrentThread.CurrentCulture);
                    siteActivity.ServiceProvider = (string)(dh.ServiceProvider != null ? dh.ServiceProvider.Name : "");
                    siteActivity.ServiceEngineer = (string)(dh.FieldServiceEngineer != null ? dh.FieldServiceEngineer.Name : "");
                    siteActivity.CreatedDate = (string)(GetNormalizedDate(dh.Created));

                    // Only a non-empty attachment list is copied, and it also marks the row
                    // read-only. Rows without attachments keep the values ServiceHistory gives
                    // them.
                    if ((dh.OnSiteActivities?.Attachments != null) && (dh.OnSiteActivities.Attachments.Count != 0))
                    {
                        siteActivity.Attachments = dh.OnSiteActivities.Attachments;
                        siteActivity.IsReadOnly = true;
                    }

                    ServiceHistoryData.Add(siteActivity);
                }
            }

            // Components follow the same pattern: a new list is built only when the source list
            // exists, and each entry copies code, description and serial number.
            if (dibDriveStructure?.Components != null)
            {
                Components = new ObservableCollection<Components>();

                foreach (var component in dibDriveStructure.Components)
                {

                    var c = new Components();
                    c.ComponentCode = (string)component.MaterialCode;
                    c.Description = (string)component.Description;
                    c.SerialNumber = (string)component.SerialNumber;

                    Components.Add(c);
                }
            }
        }
        /// <summary>
        /// Parses with en-GB day/month order and shows the result as a short date in the current
        /// culture. For example, "03/04/2020" is 3 April and shows as "4/3/2020" under en-US. Text
        /// that does not parse is returned as it came in. A non-string argument makes the cast
        /// throw.
        /// </summary>
        static string GetNormalizedDate(Object date)
        {
            DateTime dt;
            if (DateTime.TryParse((string)date, CultureInfo.CreateSpecificCulture("en-GB"), DateTimeStyles.None, out dt))
            {
                return dt.ToString("d", Thread.CurrentThread.CurrentCulture);
            }

            return (string)date;
        }
        /// <summary>
        /// Only the first call does any work. The disposing branch drops the view, disposes the
        /// stored structure and swaps in DIBDriveStructure.Empty, then clears the provider and
        /// container, so InitializeData must not be called afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
                return;

            if (disposing)
            {
                if (view != null)
                {
                    view = null;
                }

                dibDriveStructure?.Dispose();
                dibDriveStructure = DIBDriveStructure.Empty;
                localizationProvider = null;
                _container = null;
            }

            isDisposed = true;
        }

        void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local means that removing a subscriber between the null
            // check and the call cannot lead to invoking null.
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged == null)
                return;

            propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
