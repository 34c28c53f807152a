/*
 * Pairs an exporter type with a localization key so it can be offered as a choice. Text asks the
 * localization provider for the key's translation on every read, and nothing is cached.
 */
namespace EDSModule
{
   using EDSExporter;
   using Core.Lib.Interface;

   public class ExportTypeChoice
   {
      private readonly ILocalizationProvider localizationProvider;
      private readonly string localizationStringXPath;

      public ExportTypeChoice(ExporterType type, string localizationXpath, Core.Lib.Interface.ILocalizationProvider localizationProvider)
      {
         this.localizationProvider = localizationProvider;
         localizationStringXPath = localizationXpath;
         ExportType = type;
      }

      public string Text
      {
         get { return localizationProvider.GetTranslation(localizationStringXPath); }
      }

      public ExporterType ExportType { get; }
   }
}
