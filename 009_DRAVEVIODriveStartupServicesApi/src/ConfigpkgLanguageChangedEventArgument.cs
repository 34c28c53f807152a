/*
 * Payload for the language-change events, carrying the changed language source item; only the
 * constructor sets it, so subscribers can read it but not replace it.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.Services.Api
{
    public class ConfigpkgLanguageChangedEventArgument
    {
        public ConfigpkgLanguageChangedEventArgument(IConfigpkgLanguageSourceItem ConfigpkgLangaugeSourceItem)
        {
            this.ConfigpkgLangaugeSourceItem = ConfigpkgLangaugeSourceItem;
        }

        public IConfigpkgLanguageSourceItem ConfigpkgLangaugeSourceItem { get; private set; }
    }

}
