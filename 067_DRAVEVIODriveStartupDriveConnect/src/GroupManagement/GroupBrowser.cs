/*
 * Exposes a connected drive's channels, parameter groups and parameters for browsing, as name
 * strings and parameter objects. Each browse call first checks that the connectivity service
 * reports a device connection. It then resolves a channel name to the first board on that channel
 * and reads groups from that board's drive parameter source. Group names are built as "index|
 * name", and a group is later found by matching that exact string, so the strings BrowseChannel
 * returns are the group names BrowseGroup expects. Connection status changes from the service are
 * relayed as AccessibilityChanged until Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
namespace DRAVEVIO.DriveStartup.DriveConnectivity.GroupManagement
{
    public class GroupBrowser : IGroupBrowser, IDisposable
    {
        private readonly IDriveConnectivityService driveConnectivityService;
        private readonly IDSLoggerManager loggerManager;
        private readonly IParameterFactory parameterFactory;
        private bool disposed;
        private bool disposing;

        /// <summary>
        /// Backing delegate for AccessibilityChanged, replaced atomically by the event accessors
        /// rather than under a lock.
        /// </summary>
        private Action accessibilityChanged;

        public GroupBrowser(IDriveConnectivityService driveConnectivityService, IParameterFactory parameterFactory, IDSLoggerManager loggerManager)
        {
            this.driveConnectivityService = driveConnectivityService;
            this.loggerManager = loggerManager;
            this.parameterFactory = parameterFactory;

            // This subscription stays in place until Dispose removes it.
            this.driveConnectivityService.ConnectionStatusChanged += this.driveConnectivityService_ConnectionStatusChanged;
        }

        public bool IsDisposed => this.disposed;

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            // Returns early on a repeated Dispose or on a call made while a dispose is already
            // running.
            if (this.disposed || this.disposing)
            {
                return;
            }

            try
            {
                this.disposing = true;

                if (this.driveConnectivityService != null)
                {
                    this.driveConnectivityService.ConnectionStatusChanged -= this.driveConnectivityService_ConnectionStatusChanged;
                }

                // Set only after unsubscribing succeeds; because disposing is reset in finally, an
                // exception while unsubscribing leaves the object undisposed and lets a later
                // Dispose try again.
                this.disposed = true;
            }
            finally
            {
                this.disposing = false;
            }
        }

        public event Action AccessibilityChanged
        {
            add
            {
                // Compare-and-swap loop: combine the handler with a snapshot and publish it only
                // if the field still holds that snapshot; otherwise retry with the value another
                // thread stored, so no concurrent subscription is lost.
                var oldDelegate = this.accessibilityChanged;
                Action newDelegate;
                Action currentDelegate;

                do
                {
                    currentDelegate = oldDelegate;
                    newDelegate = (Action)Delegate.Combine(currentDelegate, value);
                    oldDelegate = Interlocked.CompareExchange(ref this.accessibilityChanged, newDelegate, currentDelegate);
                }
                while (oldDelegate != currentDelegate);
            }

            remove
            {
                var oldDelegate = this.accessibilityChanged;
                Action newDelegate;
                Action currentDelegate;

                do
                {
                    currentDelegate = oldDelegate;
                    // Same loop for removal; removing a handler that was never added leaves the
                    // list unchanged.
                    newDelegate = (Action)Delegate.Remove(currentDelegate, value);
                    oldDelegate = Interlocked.CompareExchange(ref this.accessibilityChanged, newDelegate, currentDelegate);
                }
                while (oldDelegate != currentDelegate);
            }
        }

        /// <summary>
        /// Read live from the service on every access, with no cached copy.
        /// </summary>
        public bool IsAccessible => this.driveConnectivityService.IsConnectedToDevice;

        private void OnAccessibilityChanged()
        {
            try
            {
                // Handler exceptions are logged and rethrown, so they reach whoever raised the
                // service's ConnectionStatusChanged.
                if (this.accessibilityChanged != null)
                {
                    this.accessibilityChanged();
                }
            }
            catch (Exception exc)
            {
                this.loggerManager.LogError(exc, "Problem while invoking event!");
                throw;
            }
        }

        private void driveConnectivityService_ConnectionStatusChanged(object sender, EventArgs e)
        {
            this.OnAccessibilityChanged();
        }

        /// <inheritdoc />
        public string[] Browse()
        {
            this.AssertValidConnection();
            // Names come back in the order the service lists its channels.
            return this.driveConnectivityService.Channels.Select(ch => ch.Name).ToArray();
        }

        /// <inheritdoc />
        public string[] BrowseChannel(string channelName)
        {
            this.AssertValidConnection();

            // Throws ArgumentException unless some channel's name equals channelName exactly
            // (case-sensitive string equality).
            this.AssertValidChannel(channelName);

            // A known channel with no board bound to it yields an empty array rather than an
            // error.
            var board = this.driveConnectivityService.Boards.FirstOrDefault(b => b.Channel?.Name == channelName);
            if (board == null)
            {
                return new string[] { };
            }

            // A board without a drive gives a null source and an empty result; a source of another
            // type makes the cast throw.
            var driveParameterSource = (IDriveParameterSource)board.Drive?.GetParameterSource();
            if (driveParameterSource == null)
            {
                return new string[] { };
            }

            // Sorted by Index, so a group with index 3 and name "Motor" appears as "3| Motor"
            // after lower indexes.
            string[] enumerable = driveParameterSource
                .GroupList.OrderBy(x => x.Index).Select(x => this.GetFullParameterNameWithIndex(x)).ToArray();
            return enumerable;
        }

        /// <inheritdoc />
        public IEnumerable<IParameter> BrowseGroup(string channelName, string groupName, bool downloadParamDefinition)
        {
            //check the connection
            this.AssertValidConnection();
            this.AssertValidChannel(channelName);

            var board = this.driveConnectivityService.Boards.FirstOrDefault(b => b.Channel?.Name == channelName);
            if (board == null || board.Drive == null || board.Channel == null)
            {
                return Enumerable.Empty<IParameter>();
            }

            // GetParameters is an iterator, so the group lookup and any parameter loading run only
            // when the result is first enumerated, while the checks above run immediately.
            return this.GetParameters(board, groupName);
        }

        protected void AssertValidConnection()
        {
            if (!this.driveConnectivityService.IsConnectedToDevice)
            {
                throw new InvalidOperationException(Translator.Translate("OnlyAvailableWhenConnectedError"));
            }
        }

        protected IEnumerable<IParameter> GetParameters(Board board, string groupName)
        {
            if (board != null)
            {
                // Synchronously load the parameters if needed
                var group = this.GetGroup((IDeviceDrive)board.Drive, groupName, true);
                if (group != null)
                {
                    // Each list element is cast to ParameterViewModel; an element of another type
                    // throws during enumeration.
                    foreach (ParameterViewModel modelViewParam in group.ParameterList)
                    {
                        // Creates a fresh parameter object for each element, on every enumeration.
                        var parameter = this.parameterFactory.CreateParameter(board.Channel, modelViewParam);
                        yield return parameter;
                    }
                }
            }
        }

        private void AssertValidChannel(string channelName)
        {
            if (!this.driveConnectivityService.Channels.Any(ch => ch.Name == channelName))
            {
                throw new ArgumentException(Translator.Translate("ExceptionChannelName") + channelName);
            }
        }

        private string GetFullParameterNameWithIndex(IDriveParameterGroup driveParameterGroup)
        {
            // A null group maps to an empty string instead of throwing.
            return driveParameterGroup != null ? string.Format("{0}| {1}", driveParameterGroup.Index, driveParameterGroup.Name) : string.Empty;
        }

        private IDriveParameterGroup GetGroup(IDeviceDrive drive, string groupName, bool downloadParameterDefinition)
        {
            if (drive == null)
            {
                return null;
            }

            var driveParameterSource = (IDriveParameterSource)drive.GetParameterSource();
            if (driveParameterSource == null)
            {
                return null;
            }

            // Get the requested group
            IDriveParameterGroup group = driveParameterSource.GroupList.FirstOrDefault(x => this.GetFullParameterNameWithIndex(x) == groupName);
            if (group == null)
            {
                return null;
            }

            // Group found, check if the parameters are already loaded
            if (!downloadParameterDefinition)
            {
                return group;
            }

            // A non-empty parameter list counts as already loaded.
            if (group.ParameterList.Count != 0)
            {
                return group;
            }

            // Starts a load only if none is running, so a load already under way is joined rather
            // than started twice.
            if (!group.IsLoading)
            {
                group.LoadParametersSynch();
            }

            // If the parameters are loading then we wait until they are
            // read, sleeping 1 second between checks
            while (group.IsLoading)
            {
                // Blocks the calling thread, checking once per second; a load that takes 2.5
                // seconds returns after about 3.
                Thread.Sleep(1000);
            }
            // The group is returned even if its parameter list is still empty after loading.
            return group;
        }
    }
}
