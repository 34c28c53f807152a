/*
 * Opens a device connection, collects the OPC board sources from the shell and the distinct
 * channels they expose, then browses each channel's groups under a progress dialog. The user picks
 * groups in a dialog, and each source that owns a channel gets that channel's selected group
 * names. A comparison run follows. Each exit path after connecting calls EndCommunication, so the
 * connection is closed whether the command finishes or stops early.
 */
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.Messaging;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Parameters.OPC;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.ParameterComparer.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public partial class UpdateGroupCommand : BaseCommand
    {
        private ProgressDialog progressDialog;

        private UpdateGroupDialog updateGroupDialog;

        /// <summary>
        /// Created on first use. Dispose sets the field back to null, so a later access builds a
        /// new dialog.
        /// </summary>
        private ProgressDialog ProgressDialog => progressDialog ?? (progressDialog = new ProgressDialog());

        private UpdateGroupDialog UpdateGroupDialog => updateGroupDialog ?? (updateGroupDialog = new UpdateGroupDialog());

        public override void Execute(object parameter)
        {
            ProgressDialog.State = Messages.Connecting;
            ProgressDialog.ShowDialog(InitializeCommunication);

            UpdateGroupCommandResult(out List<OPCBoardParameterSource> sourceBoards, out List<string> channels);

            // With no channels there is nothing to browse, so the connection is closed before any
            // group dialog appears.
            if (channels.Count == 0)
            {
                EndCommunication();
                return;
            }

            List<UpdateGroupItem> updateGroupItems = ShowLoadingState(channels);

            UpdateGroupDialog.Items = updateGroupItems;

            // Cancelling leaves every source unchanged and only closes the connection.
            if (UpdateGroupDialog.ShowDialog() != DialogResult.OK)
            {
                EndCommunication();
                return;
            }

            // A channel listed by two sources is updated once for each of them, using the same
            // selection.
            foreach (OPCBoardParameterSource source in sourceBoards)
                foreach (var item in updateGroupItems.Where(item => source.Channels.Contains(item.Channel)))
                {
                    ProgressDialog.State = Messages.LoadingGroups;
                    ProgressDialog.ShowDialog(_ => source.UpdateGroups(item.Channel, item.Groups.Where(gr => gr.Selected).Select(g => g.Name)));
                }

            // Runs after the updates so the comparison reads the groups just written.
            Workspace.Commands.GetCommand<ComparisonCommand>().Execute(null);

            EndCommunication();
        }

        private void UpdateGroupCommandResult(out List<OPCBoardParameterSource> sourceBoards, out List<string> channels)
        {
            sourceBoards = GetBoardSources(Workspace.Shell.Source, Workspace.Shell.Source).ToList();
            channels = sourceBoards.SelectMany(x => x.Channels).Distinct().ToList();
        }

        private IEnumerable<OPCBoardParameterSource> GetBoardSources(params IParameterSource[] sources)
        {
            // Keeps only OPC board sources. Any other source type is dropped, so channels come
            // only from board sources.
            return sources.OfType<OPCBoardParameterSource>();
        }

        private List<UpdateGroupItem> ShowLoadingState(List<string> channels)
        {
            var updateGroupItems = new List<UpdateGroupItem>();
            foreach (var channel in channels)
            {
                ProgressDialog.State = string.Format(Messages.Loading, channel);
                // Items follow the order of the channels list, and each item's groups are sorted
                // by name with AlphanumericComparer.
                ProgressDialog.ShowDialog(_ => updateGroupItems.Add(new UpdateGroupItem(channel, groupBrowser.BrowseChannel(channel).Select(x => new GroupItem(x)).OrderBy(g => g.Name, AlphanumericComparer.Default).ToList())));
            }
            return updateGroupItems;
        }

        private void EndCommunication()
        {
            ProgressDialog.State = Messages.Platform;
            ProgressDialog.ShowDialog(CloseCommunication);
        }

        private void InitializeCommunication()
        {
            try
            {
                deviceConnectivityService.InitializeCommunication();
            }
            catch (NoDriveFoundException)
            {
                // A missing drive is ignored only when a device is already connected and has at
                // least one channel. Otherwise the exception is rethrown.
                if (!deviceConnectivityService.IsConnectedToDevice || !deviceConnectivityService.Channels.Any())
                    throw;
            }
        }

        private void CloseCommunication(ProgressNotyfier notifier)
        {
            driveConnector.CloseCommunication();
        }

        protected override void Dispose(bool disposing)
        {
            progressDialog?.Dispose();
            progressDialog = null;
            updateGroupDialog?.Dispose();
            updateGroupDialog = null;
            base.Dispose(disposing);
        }
    }
}
