/*
 * Factory contract for board selector views, created either with defaults or from a channels
 * browser plus a multiselect flag.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Views;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.Controls.Api
{
    public interface IBoardSelectorDialogViewFactory
    {
        IBoardSelectorView Create();
        IBoardSelectorView Create(IChannelsBrowser channelsBrowser, bool multiselect);
    }
}
