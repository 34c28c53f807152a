using Core.Lib.Events;
using Core.Lib.Interface;
using SafetySetting2.Models;
using System;
using System.ComponentModel;

namespace SafetySetting2.ViewModel
{
    /// <summary>
    /// Represents a selectable tile filter with a localized title.
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    /// <seealso cref="System.IDisposable" />
    public class FilterViewModel : INotifyPropertyChanged, IDisposable
    {

        // Stores the resource id 
        private readonly string resourceId;

        // The localization controller
        private ILocalizationProvider _localizationProvider;

        // Stores the automation id
        private readonly string _automationId;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the filter type
        /// </summary>
        private TileFilterTypes _filter;

        /// <summary>
        /// Stores the state if the filter is selected
        /// </summary>
        private bool _IsSelected;

        /// <summary>
        /// Stores the title
        /// </summary>
        private string _Title = string.Empty;

        /// <summary>
        /// Gets automation id
        /// </summary>
        public string AutomationId
        {
            get { return _automationId; }
        }

        /// <summary>
        /// Gets the filter type
        /// </summary>
        public TileFilterTypes Filter
        {
            get { return _filter; }
            // The setter is private, so the filter is fixed once the constructor has set it.
            private set
            {
                if (_filter == value)
                {
                    return;
                }
                _filter = value;
                OnPropertyChanged(nameof(Filter));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                // Skipping equal values stops a two-way binding from looping on its own change
                // notification.
                if (_IsSelected == value)
                {
                    return;
                }
                _IsSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title
        {
            get { return _Title; }
            private set
            {
                // Strings compare by value here. Setting the same translation again raises no
                // notification.
                if (_Title == value)
                {
                    return;
                }
                _Title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterViewModel" /> class.
        /// </summary>
        /// <param name="resourceId">The resource id for the title.</param>
        /// <param name="filter">The type of filter.</param>
        /// <param name="localizationProvider">The localization provider.</param>
        /// <param name="automationId">Automation id for this item</param>
        public FilterViewModel(string resourceId, TileFilterTypes filter, ILocalizationProvider localizationProvider, string automationId)
        {
            // The readonly field may be assigned more than once inside the constructor. The value
            // it keeps is the parameter assigned below.
            this.resourceId = string.Empty;
            // No handler can be attached yet, so the PropertyChanged raised here reaches no one.
            // Bindings read the title when they attach.
            Title = localizationProvider.GetTranslation(resourceId);
            this.resourceId = resourceId;


            this.Filter = filter;

            _automationId = automationId;

            _localizationProvider = localizationProvider;

            // The provider's event keeps a reference to this instance, so it stays alive as long
            // as the provider does. Dispose must be called to detach it.
            _localizationProvider.LanguageChanging += OnLanguageChanged;


        }

        /// <summary>
        /// Releases all the resources used by this object
        /// </summary>
        public void Dispose()
        {
            if (_localizationProvider != null)
            {
                _localizationProvider.LanguageChanging -= OnLanguageChanged;
                // Clearing the reference makes a second Dispose call do nothing. It also stops the
                // handler from being detached twice.
                _localizationProvider = null;
            }
        }

        /// <summary>
        /// Called when the language changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="LanguageChangedEventArgs"/> instance containing the event data.</param>
        private void OnLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            // This runs only while subscribed. Dispose detaches the handler before clearing the
            // provider, so the provider is never null here.
            Title = _localizationProvider.GetTranslation(resourceId);
        }

        /// <summary>
        /// Called when a property has been changed.
        /// </summary>
        /// <param name="propertyName"></param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list. Without it, the last handler could be removed between them.
            var onPropertyChanged = this.PropertyChanged;
            if (onPropertyChanged != null)
            {
                onPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
