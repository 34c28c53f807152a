/*
 * Holds a window's view model together with localization keys for its title and tab tooltip and a
 * drive string, and turns those keys into display text. GetTitle and GetTabTooltip both resolve
 * through one helper, which falls back to the key itself when no translation is found and appends
 * the drive after an opening parenthesis.
 */
using Core.Lib.Interface;

namespace Core.Modules.WindowManager
{
    class WindowData
    {
        public WindowData(IViewModel model, string titleXPath, string drive, string tabTooltipXPath)
        {
            Model = model;
            TitleXPath = titleXPath;
            Drive = drive;
            TabTooltipXPath = tabTooltipXPath;
        }

        public string Drive { get; private set; }
        public IViewModel Model { get; private set; }
        public string TabTooltipXPath { get; private set; }
        public string TitleXPath { get; private set; }

        public string GetTabTooltip(ILocalizationProvider localizationProvider)
        {
            // A blank tooltip key yields an empty tooltip without consulting the provider, while
            // the title has no such shortcut.
            if (string.IsNullOrWhiteSpace(TabTooltipXPath))
            {
                return string.Empty;
            }

            return GetStringFromXPath(localizationProvider, TabTooltipXPath);
        }

        public string GetTitle(ILocalizationProvider localizationProvider)
        {
            return GetStringFromXPath(localizationProvider, TitleXPath);
        }

        private string GetStringFromXPath(ILocalizationProvider localizationProvider, string xpath)
        {
            string colliDriveTitle = string.Empty;
            if (localizationProvider != null)
            {
                colliDriveTitle = localizationProvider.GetTranslation(xpath);
            }
            else
            {
                // Without a provider the key is used as it is, and Drive is appended without the
                // blank check applied further down.
                return xpath + "(" + Drive;
            }

            // An empty or whitespace translation falls back to the key, so key K with drive D
            // gives "K(D".
            if (string.IsNullOrWhiteSpace(colliDriveTitle))
            {
                colliDriveTitle = xpath;
            }

            if (string.IsNullOrWhiteSpace(Drive))
            {
                return colliDriveTitle;
            }

            return colliDriveTitle + "(" + Drive;
        }
    }
}
