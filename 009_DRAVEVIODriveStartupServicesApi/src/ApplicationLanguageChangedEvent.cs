/*
 * Broadcasts an application-language change through Prism's pub/sub events: Publish hands
 * subscribers an argument wrapping the chosen language source item, then raises a plain Occured
 * event with no payload.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using System;

namespace DRAVEVIO.DriveStartup.Services.Api
{
    public class ApplicationLanguageChangedEvent : PubSubEvent<ApplicationLanguageChangedEventArgument>
    {
        /// <summary>
        /// A language change event has occurred.
        /// </summary>
        public event EventHandler Occured = delegate { };

        public override void Publish(ApplicationLanguageChangedEventArgument payload)
        {
            base.Publish(payload);
            // Fires after base.Publish returns and passes EventArgs.Empty, so these handlers
            // cannot read the new language from their arguments.
            this.Occured?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ApplicationLanguageChangedEventArgument
    {
        public ApplicationLanguageChangedEventArgument(IApplicationLanguageSourceItem ApplicationLangaugeSourceItem)
        {
            this.ApplicationLangaugeSourceItem = ApplicationLangaugeSourceItem;
        }

        public IApplicationLanguageSourceItem ApplicationLangaugeSourceItem { get; private set; }
    }
}
