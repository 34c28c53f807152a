/*
 * Names the manuals folder, its FSO subfolder, the FSO 12 manual file, and the page that the
 * factory reset topic opens at.
 */
namespace Core.Common
{
  public static class ManualsConsts
  {
    public const int Fso12FactoryResetManualPage = 332;

    public const string Fso12ManualFileNameWithExtension = "EN_FSO_12_UM_E_A5.pdf";

    public const string FsoManualsFolderName = "FSO";

    public const string ManualsFolderName = "manuals";
  }
}
