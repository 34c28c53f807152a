using DRAVEVIO.DriveStartup.Components.Configs;
using Xunit;

namespace Components.Tests
{
    public class ComponentTranslationTests
    {
        // A text translated while the package language is Chinese is stored for Chinese, not for the base language.
        [Fact]
        public void New_translation_is_stored_for_the_current_package_language()
        {
            var config = new ComponentConfig();
            config.OnConfigpkgLanguageChanged(2);

            config.UpdateTranslatedDisplayName("Speed (zh)", null);

            var entry = Assert.Single(config.ConfigpkgTranslations);
            Assert.Equal((2, "zh-CN"), (entry.LanguageEnum, entry.LanguageId));
            Assert.True(config.IsExistsTranslationForDisplayNameAndCurrentConfigpkgLanguage());
        }
    }
}
