using System.IO;
using System.Linq;
using System.Xml;
using Core.Lib.Interface;
using Xunit;

namespace CoreLib.Tests
{
    /// <summary>
    /// The language file that ships beside Core.Lib.dll (Local/en_en.xml, LocalizationProvider's default language),
    /// looked up as LocalizationProvider.GetTranslation selects it. The provider derives from WPF's XmlDataProvider,
    /// which Mono does not have, so its selection is applied here to the shipped file.
    /// </summary>
    public class LanguageFileTests
    {
        static string Translate(XmlDocument document, string key)
        {
            // LocalizationProvider.GetXmlNodeListByPath, and GetTranslation's first node.
            var node = document.DocumentElement.SelectNodes("//" + key.TrimStart('/', '$').Replace(".", "/").Replace(":", "/")).Cast<XmlNode>().FirstOrDefault();
            return node == null ? string.Empty : node.InnerText;
        }

        [Fact]
        public void ShippedLanguageFileNamesEachDriveItem()
        {
            var document = new XmlDocument();
            document.Load(Path.Combine(Path.GetDirectoryName(typeof(ILocalizationProvider).Assembly.Location), "Local", "en_en.xml"));

            // The names the drive-item modules add their items under (an empty name adds none).
            Assert.Equal("Fault logger", Translate(document, "FaultLoggerModule"));                           // 044 FaultLoggerModule.Name
            Assert.Equal("Drive status", Translate(document, "StrAktuellerZustand"));                         // 044 DriveStatusModule.NameForRegister
            Assert.Equal("Energy logger", Translate(document, "EnergyLoggerModule"));                         // 063 EnergyLoggerModule's module name
            Assert.Equal("Graphs", Translate(document, "/GraphicalHost/WindowTitle"));                        // 082 GraphHostModule.GraphHostCommand
            Assert.Equal("Firmware loader", Translate(document, "/FirmwareManager/FirmwareLoaderDriveMenuEntry")); // 090 FirmwareManagerModule
            Assert.Equal("Safety settings", Translate(document, "DriveWindowTitle"));                         // 016 StringResources.DriveWindowTitle

            // An imported support package's items (DriveNavigationManager.AddItemToFileDrive): a click is matched by name.
            var items = new[] { "Open", "CompareWith", "DetailedView", "Close" }
                .Select(item => Translate(document, "LocalizationStrings:Main:ImportedFile:Item:" + item)).ToArray();
            Assert.Equal(new[] { "Open", "Compare with", "Detailed view", "Close" }, items);
            Assert.Equal("Close the imported file", Translate(document, "LocalizationStrings:Main:ImportedFile:Item:Close:Tooltip"));
        }

        [Fact]
        public void ShippedLanguageFileNamesTheMenuItems()
        {
            var document = new XmlDocument();
            document.Load(Path.Combine(Path.GetDirectoryName(typeof(ILocalizationProvider).Assembly.Location), "Local", "en_en.xml"));

            // The "$" keys of the Help, File, Tools and Edit items (044 HelpAboutViewModel, ApplicationParameterModule,
            // PSL2LoggerModule, MonitorModule; 045's print items) and of the support package's message: a menu header
            // and its items are one key apart, and each gets its own text.
            var keys = new[] { "Help", "Help.Documentation", "Help.Help", "Help.CreateSupportPackage", "Help.ImportLicense", "Help.CheckForUpdates",
                "Help.LicensingFAQ", "Help.ReportProblem", "About", "Settings", "Exit", "File.Open", "Tools.ApplicationParameter", "Tools.PSL2Logger",
                "Edit.Print", "Edit.PrintPreview" };
            Assert.Equal(new[] { "Help", "Documentation", "Help", "Create support package", "Import license", "Check for updates", "Licensing FAQ",
                "Report a problem", "About", "Settings", "Exit", "Open", "Application parameters", "PSL2 logger", "Print", "Print preview" },
                keys.Select(key => Translate(document, "$Core.MenuBar." + key)));
            Assert.Equal("No drive is active. Select a drive first.", Translate(document, "$Core.SupportPackage.NoActiveDrive"));
            Assert.Equal("Support package", Translate(document, "$Core.SupportPackage.NoActiveDrive.Title"));

            // 044 MenuBarViewModel's settings items: the language file's own language and the three font sizes.
            Assert.Equal("English", Translate(document, "/settingsmenu/selectlanguage/language[@code='en_en']"));
            Assert.Equal(new[] { "Medium", "Large", "Extra large" }, new[] { "Medium", "Large", "ExtraLarge" }
                .Select(size => Translate(document, "/settingsmenu/selectfontsize/fontsize[@code='" + size + "']")));
        }
    }
}
