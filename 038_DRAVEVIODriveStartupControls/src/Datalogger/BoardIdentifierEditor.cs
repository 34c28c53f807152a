/*
 * Fills the list box with the connected channels whose board platform is BCU, showing each
 * channel's name and keeping its board identifier as the value. The connectivity service comes
 * from the property grid's instance through context.Instance. The entry whose identifier matches
 * the current value is preselected. When editing ends, the selected identifier is returned, or the
 * unchanged value if nothing is selected.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using System;
using System.ComponentModel;
using System.Windows.Forms;

using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Drive;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger
{
    public class BoardIdentifierEditor : ListBoxEditor
    {
        protected override void ListInitialization(ITypeDescriptorContext context, IServiceProvider provider, object value, ListBox list)
        {
            base.ListInitialization(context, provider, value, list);

            // Both a null context and an instance that does not implement the provider interface
            // give null here, and the check below handles either case.
            IDriveConnectivityProvider dcProvider = context?.Instance as IDriveConnectivityProvider;

            list.DisplayMember = nameof(EnumValue.Name);

            // Connection state is read through IDeviceConnectivityService, and channels are added
            // only while a device is connected.
            if (dcProvider != null && dcProvider.DriveConnectivityService != null && ((IDeviceConnectivityService)dcProvider.DriveConnectivityService).IsConnectedToDevice)
            {
                foreach (IChannelInfo channel in dcProvider.DriveConnectivityService.Channels)
                {
                    if (channel.BoardPlatform != BoardPlatformType.BCU)
                    {
                        continue;
                    }

                    EnumValue enumValue = new EnumValue(channel.ToBoardIdentifier(), channel.Name);
                    int pos = list.Items.Add(enumValue);

                    // With a null value, items are still added but none is selected.
                    if (value == null)
                    {
                        continue;
                    }

                    // Matching compares strings, so any value whose ToString equals the board
                    // identifier selects this entry, and if several match, the last one wins.
                    if (enumValue.Value == value.ToString())
                    {
                        list.SelectedIndex = pos;
                    }
                }

            }
        }

        protected override object ProcessAndReturnValue(
            ITypeDescriptorContext context,
            IServiceProvider provider,
            object value,
            ListBox list)
        {
            EnumValue selectedValue = list.SelectedItem as EnumValue;
            if (selectedValue == null)
            {
                // With no selection the property keeps its previous value.
                return value;
            }

            return selectedValue.Value;
        }
    }
}
