/*
 * Lets the user pick, for each drive channel, which parameter groups the OPC parameter sources
 * update, then reruns the comparison. Execute first opens drive communication inside a progress
 * dialog. It then gathers the OPC sources from the shell's source and target and browses the
 * groups of each distinct channel. After the selection dialog, it writes the chosen group names
 * back to every source that owns the channel, and it always tries to close communication at the
 * end. Both dialogs are created on first use and reused until Dispose releases them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.ParameterComparer.Controls;
using Microsoft.Practices.Prism.PubSubEvents;
using DRAVEVIO.DriveStartup.Parameters.OPC;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
using DRAVEVIO.DriveStartup.Controls;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public partial class UpdateGroupCommand : BaseCommand
    {
        private readonly DRAVEVIO.DriveStartup.Services.Api.Drive.IDriveConnectivityService connectivityService;
        private readonly IDriveConnector driveConnector;
        private readonly DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity.IGroupBrowser groupBrowser;

        public UpdateGroupCommand(Workspace workspace, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager, DRAVEVIO.DriveStartup.Services.Api.Drive.IDriveConnectivityService connectivityService, IDriveConnector driveConnector, DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity.IGroupBrowser groupBrowser)
            : base(ParameterComparerCommands.UpdateGroup, workspace, loggerManager)
        {
            this.connectivityService = connectivityService;
            this.driveConnector = driveConnector;
            this.groupBrowser = groupBrowser;
        }

        ProgressDialog progressDialog;
        /// <summary>
        /// Created on first access; because Dispose sets the field back to null, a later access
        /// builds a fresh dialog instead of reusing a disposed one.
        /// </summary>
        ProgressDialog ProgressDialog => progressDialog ?? (progressDialog = new ProgressDialog());

        UpdateGroupDialog updateGroupDialog;
        UpdateGroupDialog UpdateGroupDialog => updateGroupDialog ?? (updateGroupDialog = new UpdateGroupDialog());

        public override void Execute(object parameter)
        {
            ProgressDialog.State = "Connection...";
            ProgressDialog.ShowDialog(() =>
            {
                try{
                    connectivityService.InitializeCommunication();
                }catch(NoDriveFoundException){
                   if (!(connectivityService.IsConnectedToDevice &&
                       connectivityService.Channels.Any()))
                    {
                        throw;
                    }
                }
            });

            // OfType drops sources that are not OPC board sources, so with neither side OPC the
            // list is empty and only the closing step below runs.
            var sources = GetOpcSources(Workspace.Shell.Source, Workspace.Shell.Target).ToList();

            // Distinct makes a channel shared by source and target get browsed and listed once.
            var allChannels = sources.SelectMany(x => x.Channels).Distinct().ToList();
            if (allChannels.Count > 0)
            {
                var updateGroupItems = new List<UpdateGroupItem>();
                foreach (var item in allChannels)
                {
                    ProgressDialog.State = string.Format("Communication with {0}", item);
                    ProgressDialog.ShowDialog(n =>
                    {
                        updateGroupItems.Add(new UpdateGroupItem(item, GetGroups(item)));
                    });
                }

                UpdateGroupDialog.Items = updateGroupItems;
                if (UpdateGroupDialog.ShowDialog() == DialogResult.OK)
                {
                    foreach (var source in sources)
                    {
                        // A shared channel's single item is applied to each source containing it,
                        // so both sides receive the same selection.
                        foreach (var item in updateGroupItems.Where(x => source.Channels.Contains(x.Channel)))
                        {
                            ProgressDialog.State = "Saving update group settings";
                            // Only groups the user marked Selected are passed, by name.
                            ProgressDialog.ShowDialog(n => source.UpdateGroups(item.Channel,
                                item.Groups.Where(y => y.Selected).Select(y => y.Name)));
                        }
                    }

                    // The comparison is rerun only after the user confirms with OK.
                    Workspace.Commands.GetCommand<ComparisonCommand>().Execute(null);
                }
            }

            // Reached whether there were no channels, the dialog was cancelled or groups were
            // saved.
            ProgressDialog.State = "No connection defined.";
            ProgressDialog.ShowDialog(n => driveConnector.CloseCommunication());
        }

        private IEnumerable<OPCBoardParameterSource> GetOpcSources(params IParameterSource[] sources)
        {
            return sources.OfType<OPCBoardParameterSource>();
        }

        private List<GroupItem> GetGroups(string channel)
        {
            // Groups are ordered by name with AlphanumericComparer.Default before they reach the
            // dialog.
            return groupBrowser.BrowseChannel(channel).Select(x => new GroupItem(x)).OrderBy(g => g.Name, AlphanumericComparer.Default).ToList();
        }

        protected override void Dispose(bool disposing)
        {
            if (progressDialog != null)
            {
                progressDialog.Dispose();
            }
            // Cleared even when already null so that later property access recreates the dialog.
            progressDialog = null;

            if (updateGroupDialog != null)
            {
                updateGroupDialog.Dispose();
            }
            updateGroupDialog = null;

            base.Dispose(disposing);
        }
    }
}
