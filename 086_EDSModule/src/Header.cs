/*
 * Plain holder of the export header values, all kept as strings.
 */
namespace EDSModule
{
   using Core;
   using Core.Lib.Interface;

   public class Header
   {
      public string Application { get; set; }

      public string CreatedBy { get; set; }

      public string Description { get; set; }

      public string Drive { get; set; }

      public string ExtraDescription { get; set; }

      public string FileVersionMajor { get; set; }

      public string FileVersionMinor { get; set; }

      public string FirmwareVersion { get; set; }

      public string OptionVersionMajor { get; set; }

      public string OptionVersionMinor { get; set; }

      /// <summary>
      /// Blanks only the four drive-bound values: drive, firmware and both option versions.
      /// Application, creator, both descriptions and the file version are kept.
      /// </summary>
      public void ClearDriveSpecific()
      {
         Drive = string.Empty;
         FirmwareVersion = string.Empty;
         OptionVersionMajor = string.Empty;
         OptionVersionMinor = string.Empty;
      }
   }
}
