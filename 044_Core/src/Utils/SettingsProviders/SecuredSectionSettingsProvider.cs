/*
 * Binds the protected-section settings reader to the section named "securedSettings" in the
 * executable's configuration.
 */
using Core.Lib.Interface;

namespace Core.Utils.SettingsProviders
{
    internal class SecuredSectionSettingsProvider : ProtectedConfigurationSettingsProvider
    {
        public SecuredSectionSettingsProvider(ICustomLogger logger) : base(logger)
        {
        }

        protected override string SectionName => "securedSettings";
    }
}
