/*
 * Defines a payload wrapping a whole language source and an event that publishes it through Prism.
 * After the base publish, the event also raises the payload-less Occured event for plain .NET
 * handlers.
 */
using System;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.Services.Api
{
    public class ConfigpkgLanguageSourceChangedEventArgument
    {
        /// <summary>
        /// The source is stored as given, with no null check.
        /// </summary>
        public ConfigpkgLanguageSourceChangedEventArgument(IConfigpkgLanguageSource ConfigpkgLangaugeSource)
        {
            this.ConfigpkgLangaugeSource = ConfigpkgLangaugeSource;
        }

        public IConfigpkgLanguageSource ConfigpkgLangaugeSource { get; private set; }
    }

    public class ConfigpkgLanguageSourceChangedEvent : PubSubEvent<ConfigpkgLanguageSourceChangedEventArgument>
    {
        public event EventHandler Occured;

        public override void Publish(ConfigpkgLanguageSourceChangedEventArgument payload)
        {
            base.Publish(payload);

            // The null check skips raising when nobody has attached, avoiding a
            // NullReferenceException.
            if (Occured != null)
                Occured(this, EventArgs.Empty);
        }
    }
}
