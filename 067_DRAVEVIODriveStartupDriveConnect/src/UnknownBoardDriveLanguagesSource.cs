/*
 * Supplies drive languages for a board of unknown type, reusing the base class's constructor
 * wiring but always reporting one fixed English language and accepting any selection without
 * touching the drive.
 */
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
namespace DRAVEVIO.DriveStartup.DriveConnectivity
{
  public class UnknownBoardDriveLanguagesSource : OpcDriveLanguagesSource
  {
    public UnknownBoardDriveLanguagesSource(IDriveConnectivityService driveConnector, IChannelInfo channel, IDSLoggerManager loggerManager)
      : base(driveConnector, channel, loggerManager)
    {
    }
    public override bool SetCurrentDriveLanguage(
      IDriveLanguageSourceItem driveLanguage)
    {
      // Reports success for every item, null included, and changes nothing.
      return true;
    }
    protected override IEnumerable<IDriveLanguageSourceItem> GetDriveLanguagesFromDevice(
      IChannelInfo ch)
    {
      // The channel is ignored; the lazy sequence always yields exactly this one item.
      DriveLanguageSourceItem driveLanguageSourceItem = new DriveLanguageSourceItem((IDriveLanguage) new DriveLanguage(DriveLanguageEnum.English, true));
      yield return (IDriveLanguageSourceItem) driveLanguageSourceItem;
    }
  }
}
