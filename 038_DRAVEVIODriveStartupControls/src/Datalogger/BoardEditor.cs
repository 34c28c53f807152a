/*
 * Lets a property grid pick a board from the drive connectivity service reached through the edited
 * object, which must implement IDriveConnectivityProvider. ListInitialization lists only
 * DRAVEVIO_Drive boards, each shown by channel name and keyed by its board identifier, and
 * preselects the entry whose key equals the current value's text. ProcessAndReturnValue turns the
 * selected key back into the matching Board object. It keeps the old value when no device is
 * connected or nothing matches.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using BoardPlatformType = DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity.BoardPlatformType;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger
{
    public class BoardEditor : ListBoxEditor
    {
        protected override void ListInitialization(ITypeDescriptorContext context, IServiceProvider provider, object value, ListBox list)
        {
            base.ListInitialization(context, provider, value, list);
            IDriveConnectivityProvider connectivityProvider = context?.Instance as IDriveConnectivityProvider;
            list.DisplayMember = nameof(EnumValue.Name);
            // Without a connection or a board collection the list stays empty, so there is nothing
            // to pick.
            if (connectivityProvider?.DriveConnectivityService?.Boards != null
                && connectivityProvider.DriveConnectivityService.IsConnectedToDevice)
            {
                foreach (Board board in connectivityProvider.DriveConnectivityService.Boards)
                {
                    if (board?.Channel != null && board.Channel.BoardPlatform == BoardPlatformType.DRAVEVIO_Drive)
                    {
                        EnumValue item = new EnumValue(board.Channel.ToBoardIdentifier(), board.Channel.Name);
                        int index = list.Items.Add(item);
                        // If several boards share an identifier, the last one added ends up
                        // selected.
                        if (value != null && item.Value == value.ToString())
                            list.SelectedIndex = index;
                    }
                }
            }
        }

        protected override object ProcessAndReturnValue(ITypeDescriptorContext context, IServiceProvider provider, object value, ListBox list)
        {
            EnumValue selectedItem = list.SelectedItem as EnumValue;
            if (selectedItem == null)
                return value;

            IDriveConnectivityProvider connectivityProvider = context?.Instance as IDriveConnectivityProvider;
            if (connectivityProvider?.DriveConnectivityService?.Boards != null
                && connectivityProvider.DriveConnectivityService.IsConnectedToDevice)
            {
                // Matching uses the identifier alone, so the first board with that key is returned
                // whatever its platform. A key whose board is gone since the list was built yields
                // the old value.
                return connectivityProvider.DriveConnectivityService.Boards
                        .FirstOrDefault(x => x?.Channel?.ToBoardIdentifier() == selectedItem.Value)
                       ?? value;
            }

            return value;
        }
    }
}
