using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.UserControls.WindowServices;
using Microsoft.Practices.Prism.Commands;

namespace Core.UserControls.SelectItemWindowServices
{
    /// <summary>
    /// This is the view model for the SelectItemView, it paces the information to and from
    /// the view and the window service
    /// </summary>
    public class SelectItemViewModel : BaseViewModel, ISelectItemViewModel
    {
        // Service objects
        private readonly ILocalizationProvider _localizationProvider;
        private readonly IWindowService _windowService;

        // Backing fields
        private string _caption;
        private SelectableItem _selected;

        // Commands
        private readonly DelegateCommand<IDisplayable> _cancelCommand;
        private ObservableCollection<SelectableItem> _items;
        private readonly DelegateCommand<IDisplayable> _okCommand;

        /// <summary>
        /// This is the constructor for the SelectItemViewModel
        /// <param name="localizationProvider">Translates text into the current language</param>
        /// <param name="windowService">Provides services for handling windows</param>
        /// </summary>
        public SelectItemViewModel(ILocalizationProvider localizationProvider, IWindowService windowService)
        {
            this._localizationProvider = localizationProvider;
            this._windowService = windowService;
            // Initialize the model
            this._selected = SelectableItem.Empty; // Ensure that it's not null

            // Initialize the commands
            this._okCommand = new DelegateCommand<IDisplayable>(OnOkCommand);
            this._cancelCommand = new DelegateCommand<IDisplayable>(OnCancelCommand);
        }

        /// <summary>
        /// This event occurs when the view model requests a close of the window.
        /// Generally this will be handled by the ISelectItemView behind the scenes, so it is usually
        /// not necessary to handle it explicitly.
        /// </summary>
        public event EventHandler CloseRequired;

        /// <summary>
        /// This is the localized text for the Cancel button
        /// this text says Cancel
        /// </summary>
        public string CancelButtonText
        {
            get { return this._localizationProvider.GetTranslation("_tabBarCancel"); }
        }

        /// <summary>
        /// This command is invoked when the Cancel button is pressed
        /// </summary>
        public DelegateCommand<IDisplayable> CancelCommand
        {
            get { return this._cancelCommand; }
        }

        /// <summary>
        /// Gets the caption text of the window (that is the text that appears in the title bar)
        /// </summary>
        public string Caption
        {
            get { return this._caption; }

            // Only Configure sets the caption; the equality check avoids a change notification
            // when the same text is set again.
            private set
            {
                if (this._caption != value)
                {
                    this._caption = value;

                    NotifyPropertyChanged("Caption");
                }
            }
        }

        /// <summary>
        /// Gets the list of selectableItems that can be selected.
        /// </summary>
        public ObservableCollection<SelectableItem> Items
        {
            get { return this._items; }
            // No change notification is raised here, so the view only sees a new collection if it
            // reads Items after Configure replaces it.
            private set
            {
                this._items = value;
            }
        }

        /// <summary>
        /// This is the localized text for the Ok button
        /// this text says Ok
        /// </summary>
        public string OkButtonText
        {
            get { return this._localizationProvider.GetTranslation("_tabBarOK"); }
        }

        /// <summary>
        /// This command is invoked when the Ok button is pressed
        /// </summary>
        public DelegateCommand<IDisplayable> OkCommand
        {
            get { return this._okCommand; }
        }

        /// <summary>
        /// Gets or sets the selected selectableItem.
        /// </summary>
        public SelectableItem Selected
        {
            get { return this._selected; }
            set
            {
                // Comparison is by reference because SelectableItem does not override equality, so
                // two items with equal names and values still count as a change.
                if (this._selected != value)
                {
                    this._selected = value;

                    NotifyPropertyChanged("Selected");
                }
            }
        }

        /// <summary>
        /// Configures the view model
        /// </summary>
        /// <param name="captionXPath">XPath to the translated message to display in the title of the window</param>
        /// <param name="items">List of items that can be selected</param>
        public void Configure(string captionXPath, List<SelectableItem> items)
        {
            // Set the caption
            Caption = this._localizationProvider.GetTranslation(captionXPath)?.ToUpper(CultureInfo.InvariantCulture);

            // Set the items
            if (items == null)
            {
                // No items were specified, use an empty collection
                Items = new ObservableCollection<SelectableItem>();
            }
            else
            {
                // Items were specified, use them
                Items = new ObservableCollection<SelectableItem>(items);
            }

            // Set the selected item
            Selected = Items.FirstOrDefault() ?? SelectableItem.Empty;
        }

        /// <summary>
        /// This method is called when the Cancel button is clicked
        /// </summary>
        /// <param name="d">Source object</param>
        private void OnCancelCommand(IDisplayable d)
        {
            // Respond to Cancel button pressed event
            this._windowService.Close(d, false);

            // Discard the selection
            Selected = SelectableItem.Empty;

            // Raise the close required event
            EventHandler handler = CloseRequired;
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot cause a null reference.
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// This method is called when the Ok button is clicked
        /// </summary>
        /// <param name="d">Source object</param>
        private void OnOkCommand(IDisplayable d)
        {
            // Respond to Ok button pressed event
            this._windowService.Close(d, true);

            // Raise the close required event
            EventHandler handler = CloseRequired;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
