using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Core.Lib.Extensions;
using Core.Lib.IniParsing;
using Core.Lib.ViewModel;
using Microsoft.Practices.Prism.PubSubEvents;

namespace EthernetScannerTool
{
    /// <summary>
    /// Class to manage the values under OPC server configuration option.
    /// </summary>
    public class IniParameterViewModel : BaseViewModel
    {
        private readonly IEventAggregator eventAggregator;
        private readonly int expectedNumberOfItems;
        private readonly IIniFileHandler iniFileHandler;

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="iniFileHandler">IIniFileHandler instance.</param>
        /// <param name="eventAggregator">IEvenAggregator instance.</param>
        /// <param name="section">Name of the data section.</param>
        /// <param name="key">Value of key.</param>
        /// <param name="expectedNumberOfItems">Number of values to get.</param>
        public IniParameterViewModel(
            IIniFileHandler iniFileHandler,
            IEventAggregator eventAggregator,
            string section,
            string key,
            int expectedNumberOfItems)
        {
            this.iniFileHandler = iniFileHandler;
            this.eventAggregator = eventAggregator;
            this.expectedNumberOfItems = expectedNumberOfItems;
            Section = section;
            ParameterKey = key;

            // Subscribed before InitializeData, so every item added during loading gets the
            // OnItemModified handler.
            Values.CollectionChanged += OnCollectionChanged;
            InitializeData();
        }

        /// <summary>
        /// Holds the flag whether any change has been done by the user, if so we have to display user save
        /// and cancel button.
        /// </summary>
        public bool ChangesPending => Values.Any(x => x.IsModified);

        /// <summary>
        /// Holds the flag, indicates whether set value is valid or not.
        /// </summary>
        public bool IsValid => Values.All(x => x.IsValid);

        /// <summary>
        /// Value to use in ini file for fetching corresponding value.
        /// </summary>
        public string ParameterKey { get; set; }

        /// <summary>
        /// Ini section the parameters are searched in.
        /// </summary>
        public string Section { get; private set; }

        /// <summary>
        /// Holds all values of the ini parameter.
        /// </summary>
        public ObservableCollection<ChangeTracked<string>> Values { get; set; } =
            new ObservableCollection<ChangeTracked<string>>();

        /// <summary>
        /// Get data at the given position.
        /// </summary>
        /// <param name="index">Position to get value.</param>
        /// <returns>ChangeTracked data.</returns>
        public ChangeTracked<string> GetItem(int index)
        {
            return Values.ElementAtOrDefault(index);
        }

        /// <summary>
        /// Get data at the given position.
        /// </summary>
        /// <param name="index">Position to get value.</param>
        /// <returns>Value at that position.</returns>
        public string GetValue(int index)
        {
            // The cast relies on ChangeTracked providing a conversion to string; a missing index
            // gives null.
            return (string)Values.ElementAtOrDefault(index);
        }

        /// <summary>
        /// To Reset all values.
        /// </summary>
        public void ResetAll()
        {
            foreach (var data in Values)
            {
                data.Reset();
            }
        }

        /// <summary>
        /// To save all the values.
        /// </summary>
        /// <returns>Values saved to ini file.</returns>
        public bool SaveAll()
        {
            var dataToWrite = new List<string>();
            foreach (var data in Values)
            {
                data.Save();
                dataToWrite.Add(data.TrimmedValue);
            }

            // Writes the INI in memory and then saves to disk; unlike UpdateAll, the save result
            // is part of the return value.
            var result = iniFileHandler.Update(
                Section,
                ParameterKey,
                CommaSeparatedLineHandler.Compose(dataToWrite),
                true);
            return iniFileHandler.Save() && result;
        }

        /// <summary>
        /// To set value at the required position.
        /// </summary>
        /// <param name="index">Values position.</param>
        /// <param name="value">Value to set.</param>
        public void SetValue(int index, string value)
        {
            // Indexes past the end are ignored; a negative index is not guarded against.
            if (index >= Values.Count)
            {
                return;
            }

            Values[index].SetCurrentValue(value, value);
        }

        /// <summary>
        /// To update values to ini file.
        /// </summary>
        public bool UpdateAll()
        {
            var dataToWrite = new List<string>();
            foreach (var data in Values)
            {
                data.Save();
                dataToWrite.Add(data.TrimmedValue);
            }

            return iniFileHandler.Update(
                Section,
                ParameterKey,
                CommaSeparatedLineHandler.Compose(dataToWrite),
                true);
        }

        /// <summary>
        /// Destroy resources.
        /// </summary>
        /// <param name="disposing">To determine.</param>
        protected override void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// To fetch ini file data.
        /// </summary>
        private void InitializeData()
        {
            // Read values are kept in file order, and the list is padded with empty entries up to
            // expectedNumberOfItems; extra values beyond that count are kept, not trimmed.
            var ipInfo = CommaSeparatedLineHandler.Decompose(iniFileHandler.Get(Section, ParameterKey));
            if (ipInfo != null)
            {
                foreach (var eachValue in ipInfo)
                {
                    Values.Add(new ChangeTracked<string>(eachValue));
                }
            }

            //// Filling value to expected number of order.
            var numberOfItemsToBeFilled = expectedNumberOfItems - (ipInfo?.Count ?? 0);
            if (numberOfItemsToBeFilled > 0)
            {
                for (var index = 0; index < numberOfItemsToBeFilled; index++)
                {
                    Values.Add(new ChangeTracked<string>(string.Empty));
                }
            }
        }

        /// <summary>
        /// Event raised when the collection is changed to add or remove events.
        /// </summary>
        /// <param name="sender">Instance.</param>
        /// <param name="e">Event args.</param>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // Detaches handlers from removed items and attaches them to added ones, so only items
            // in the collection publish TrackedChangedEvent.
            if (e.OldItems != null)
            {
                foreach (var oldItem in e.OldItems)
                {
                    if (oldItem is ChangeTracked<string> item)
                    {
                        item.PropertyChanged -= OnItemModified;
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (var newItem in e.NewItems)
                {
                    if (newItem is ChangeTracked<string> item)
                    {
                        item.PropertyChanged += OnItemModified;
                    }
                }
            }
        }

        /// <summary>
        /// Event raised when a value is changed.
        /// </summary>
        /// <param name="sender">Instance.</param>
        /// <param name="e">Event args.</param>
        private void OnItemModified(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on an item publishes, so the page can recompute the Save and
            // Cancel state.
            eventAggregator.GetEvent<TrackedChangedEvent>().Publish(sender as ChangeTracked<string>);
        }
    }
}
