using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Lib.Interface {
    /// <summary>
    /// Declares a localization provider container.
    /// </summary>
    public interface ILocalizationProviderContainer {
        #region Properties

        /// <summary>
        /// Gets the localized provider.
        /// </summary>
        ILocalizationProvider Localization { get; }
        #endregion Properties
        #region Methods and Operators

        /// <summary>
        /// Initializes the localization provider.
        /// </summary>
        /// <param name="eventAggregator">The prism event aggregator ot use.</param>
        void InitializeLocalizationProvider(IEventAggregator eventAggregator);

        #endregion Methods and Operators
    }
}
