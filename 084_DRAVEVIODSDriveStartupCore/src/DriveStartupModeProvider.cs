/*
 * Supplies a drive startup mode fixed at construction, returning the same value from every
 * GetCurrentMode call.
 */
using DRAVEVIO.DS.DriveStartup.Core.Api;
using DRAVEVIO.Model;

namespace DRAVEVIO.DS.DriveStartup.Core
{
     public class DriveStartupModeProvider : IDriveStartupModeProvider
     {
          /// <summary>
          /// Readonly, so the constructor sets it once and nothing replaces it afterwards.
          /// </summary>
          private readonly DriveStartupMode mode;

          public DriveStartupModeProvider(DriveStartupMode mode)
          {
               this.mode = mode;
          }

          public DriveStartupMode GetCurrentMode() => mode;
     }
}
