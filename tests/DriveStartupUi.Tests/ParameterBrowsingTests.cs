/*
 * Drives the parameter browser's tree through its presenter with a fake drive that has one channel
 * and two groups. The first test selects one group and then another while the first group's
 * completion is still queued on the UI thread, and checks that both groups end up browsed. The
 * completions are delivered through a WinForms synchronization context that is pumped by hand. The
 * other two tests feed a group node its results directly: one parameter in the first test, and
 * null for a failed browse in the second.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
using DRAVEVIO.DriveStartup.Controls.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Parameters;
using Xunit;

namespace DriveStartupUi.Tests
{
    /// <summary>
    /// The parameter browser's tree: a drive's channels, their groups and the groups' parameters,
    /// loaded in the background as the user selects them.
    /// </summary>
    public class ParameterBrowsingTests
    {
        /// <summary>
        /// A fake drive that is always accessible, with channel "Ch" holding groups G1 and G2. Each
        /// group browse is counted and returns no parameters.
        /// </summary>
        private sealed class Drive : IGroupBrowser
        {
            /// <summary>
            /// BrowseGroup is called off the UI thread, so the count is raised with Interlocked and
            /// the test polls it.
            /// </summary>
            public int GroupBrowses;
            public event Action AccessibilityChanged;
            public bool IsAccessible => true;
            public string[] Browse() => new[] { "Ch" };
            public string[] BrowseChannel(string channelName) => new[] { "G1", "G2" };

            /// <summary>
            /// downloadParamDefinition is ignored; only the number of calls matters.
            /// </summary>
            public IEnumerable<IParameter> BrowseGroup(string channelName, string groupName, bool downloadParamDefinition)
            {
                Interlocked.Increment(ref GroupBrowses);
                return new IParameter[0];
            }
        }

        [Fact]
        public void GroupSelectedWhileTheLastBrowseEndsIsStillLoaded()
        {
            // Installing a WinForms context makes the background browse post its completion back
            // to this thread. The previous context is restored in the finally block.
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                var drive = new Drive();
                using (var view = new ParameterBrowser())
                using (var presenter = new ParameterBrowserPresenter(drive, view, CommandTests.Logger()))
                {
                    // The view is given the presenter before the presenter is initialized.
                    view.Initialize(presenter);
                    presenter.Initialize();
                    // The tree's first root node is the channel node for "Ch".
                    var channel = (ChannelTreeNode)view.Controls.OfType<TreeView>().Single().Nodes[0];
                    // The channel's results are given to it directly, which creates group nodes G1
                    // and G2 without a background browse.
                    channel.OnBrowsingFinished(drive.BrowseChannel(channel.Text));
                    var first = (GroupTreeNode)channel.Nodes[0];
                    var second = (GroupTreeNode)channel.Nodes[1];

                    // The first group's browse runs and its worker ends, but the end is not yet
                    // handled on this (UI) thread when the second group is selected.
                    presenter.OnGroupSelected(new NodeEventArgs(first));
                    // Waits up to 5 seconds for the first group's browse to start on the worker.
                    var watch = Stopwatch.StartNew();
                    while (drive.GroupBrowses == 0 && watch.ElapsedMilliseconds < 5000)
                        Thread.Sleep(10);
                    // The extra 300 ms lets the worker finish. Its completion stays queued,
                    // because no messages are pumped until the loop below.
                    Thread.Sleep(300);
                    presenter.OnGroupSelected(new NodeEventArgs(second));

                    // Application.DoEvents pumps the queued completions until the second group is
                    // browsed or 5 seconds pass.
                    watch.Restart();
                    while (second.State != NodeState.Browsed && watch.ElapsedMilliseconds < 5000)
                    {
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }

                    Assert.Equal(NodeState.Browsed, first.State);
                    Assert.Equal(NodeState.Browsed, second.State);
                    // Exactly two browses: each group is browsed once, and none is repeated or
                    // skipped.
                    Assert.Equal(2, drive.GroupBrowses);
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        [Fact]
        public void BrowsedGroupListsItsParametersByAddressAndName()
        {
            // A browsed group lists each parameter as a child node whose text is built from the
            // address's first two numbers and the parameter name.
            var group = new GroupTreeNode("G12");
            group.OnBrowsingFinished(new object[] { new Parameter(new ParameterAddress(12, 5, "B1"), "Speed") });

            // Address (12, 5) with name Speed gives "{12.5 Speed}".
            Assert.Equal("{12.5 Speed}", Assert.Single(group.Nodes.Cast<TreeNode>()).Text);
        }

        [Fact]
        public void GroupWhoseBrowseFailedStaysEmpty()
        {
            // A browse that throws leaves no results, and the presenter hands the node null.
            var group = new GroupTreeNode("G12");
            // Null as the result set must leave the node with no children and must not throw.
            group.OnBrowsingFinished(null);

            Assert.Empty(group.Nodes);
        }
    }
}
