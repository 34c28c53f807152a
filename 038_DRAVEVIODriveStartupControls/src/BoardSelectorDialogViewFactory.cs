/*
 * Builds board selector views as OPCBoardSelector instances, either bare or with a channel browser
 * and the selection mode already set.
 */
using DRAVEVIO.DriveStartup.Controls.Api;
using DRAVEVIO.DriveStartup.Controls.Api.Views;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
namespace DRAVEVIO.DriveStartup.Controls
{
   

    public class BoardSelectorDialogViewFactory : IBoardSelectorDialogViewFactory
    {
        public virtual IBoardSelectorView Create()
        {
            return new OPCBoardSelector();
        }

        /// <summary>
        /// The object initializer assigns both settings before the view is returned.
        /// </summary>
        public virtual IBoardSelectorView Create(DriveConnectivity.Api.DriveConnectivity.IChannelsBrowser channelsBrowser, bool multiselect)
        {
            var view = new OPCBoardSelector()
            {
                ChannelBrowser = channelsBrowser,
                MultiSelect = multiselect
            };

            return view;
        }
    }
}
