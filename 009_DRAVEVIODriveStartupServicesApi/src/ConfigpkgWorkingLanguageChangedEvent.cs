/*
 * Matches the default-language event but is its own type, so Prism keeps separate subscribers for
 * working-language changes.
 */
using System;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.Services.Api
{
    public class ConfigpkgWorkingLanguageChangedEvent : PubSubEvent<ConfigpkgLanguageChangedEventArgument>
    {
        public event EventHandler Occured;

        public override void Publish(ConfigpkgLanguageChangedEventArgument payload)
        {
            base.Publish(payload);

            if (Occured != null)
                Occured(this, EventArgs.Empty);
        }
    }
}
