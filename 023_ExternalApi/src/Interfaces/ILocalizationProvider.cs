using ExternalApi.Events;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;

namespace ExternalApi.Interfaces
{
    /// <summary>
    /// Interface for localization service which handles the translation of UI strings
    /// </summary>
    public interface ILocalizationProvider : IDisposable
    {
        /// <summary>
        /// Occurs before a language is changed.
        /// </summary>
        event EventHandler<LanguageChangedEventArgs> LanguageChanging;

        /// <summary>
        /// Languages offered by the client application. Initialize must be called first, because it
        /// supplies the event aggregator that language change events go through and the user
        /// control the provider is bound to. LanguageChanging fires before the language changes.
        /// The two-argument GetTranslation resolves an entry relative to the namespace of the given
        /// control.
        /// </summary>
        List<string> ClientApplicationLanguages { get; }

        /// <summary>
        /// Gets the language.
        /// </summary>
        /// <value>The language.</value>
        string Language { get; }

        /// <summary>
        /// Gets the translation.
        /// </summary>
        /// <param name="xpath">The xpath.</param>
        /// <returns>translated string</returns>
        string GetTranslation(string xpath);

        /// <summary>
        /// Gets a UI string for a specific control relative to the control's namespace<br/>
        /// e.g you have a control &lt;Button /&gt; and you want the corresponding translation for its property "Content", in this case do the following:
        /// string trans = LocalizationService.GetTranslation(thisControl, "Content");
        /// </summary>
        /// <param name="userControl">control with which you want to register for the LanguageChanged event</param>
        /// <param name="entry">control name</param>
        /// <returns>access path for the translated entry</returns>
        string GetTranslation(object userControl, string entry);

        /// <summary>
        /// Initializes the api
        /// </summary>
        /// <param name="e">The eventaggregator to raise/subscribe to language changed events</param>
        /// <param name="userControl">The user control (mainly Shell).</param>
        void Initialize(IEventAggregator e, object userControl);
    }
}
