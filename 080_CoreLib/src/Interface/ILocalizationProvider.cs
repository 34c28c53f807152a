/*
 * Disposable translation source that looks up strings by xpath or by control and entry, returns
 * whole dictionaries of items, and switches the active language through ChangeSource. Initialize
 * takes a Prism event aggregator and a user control. It raises LanguageChanging and
 * FlowDirectionChanging with their own event arguments.
 */
namespace Core.Lib.Interface {
    using System;
    using System.Collections.Generic;

    using Core.Lib.Events;

    using Microsoft.Practices.Prism.PubSubEvents;

    public interface ILocalizationProvider : IDisposable {
        event EventHandler<FlowDirectionEventArgs> FlowDirectionChanging;

        event EventHandler<LanguageChangedEventArgs> LanguageChanging;

        #region Public Properties

        /// <summary>
        /// The list of client application languages can be set, while Language is read-only.
        /// </summary>
        List<string> ClientApplicationLanguages { get; set; }

        string Language { get; }

        #endregion Public Properties

        #region Public Methods and Operators

        void ChangeSource(string language);

        string GetTranslation(string xpath);

        string GetTranslation(object userControl, string entry);

        /// <summary>
        /// Gets the translations items from the target dictionary.
        /// </summary>
        /// <param name="xpath">The language path.</param>
        /// <returns>The keypair value items.</returns>
        Dictionary<string, string> GetTranslationItems(string xpath);

        void Initialize(IEventAggregator e, object userControl);

        #endregion Public Methods and Operators
    }
}
