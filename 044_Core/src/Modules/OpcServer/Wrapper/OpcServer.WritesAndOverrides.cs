/*
 * Writes values to OPC items, disposes the server connection, reacts to drive user-authentication
 * changes, and holds private helpers for binding drives, browsing groups and releasing resources.
 * Each write path first checks the per-address write permission, then suspends the item value
 * updater around the actual write and resumes it afterwards. The single-item write delegates to
 * WriteValues, and the authentication data path uses WriteValueOnly. Dispose releases the
 * monitoring subscription before clearing groups. Bound drives get the authentication handler, and
 * a shared connection may trigger an unsecure-connection notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Core.Bluetooth;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Properties;
using Core.UserAuthentication;
using Unity;
using OpcRcw.Da;

namespace Core.Modules.OpcServer.Wrapper;

/// <summary>
/// The Drive connected Through OPC Server based on OPC-DA protocol
/// </summary>
public partial class OpcServer : ServerBase, IOpcServer
{
    /// <summary>
    /// Write opc item value to drives
    /// </summary>
    /// <param name="item"></param>
    /// <param name="value"></param>
    /// <param name="actualValue"></param>
    /// <returns></returns>
    public override ParameterWriteResult WriteValue(IDataItem item, object value, out object actualValue)
    {
        // Serializes this write with the other writes and WriteValues under _syncRoot.
        lock (_syncRoot)
        {
            // The drive is resolved before the permission check because the denied-write log
            // message uses its channel and node.
            IOpcDrive drive = GetDrive(item.OpcAddress);

            if (IsAllowedToWrite(item.OpcAddress) == false)
            {
                Logger.Debug($"Writing to drive is not allowed at {drive.Channel}:{drive.DriveNode}");
                actualValue = null;
                return ParameterWriteResult.Failed;
            }

            try
            {
                // Suspending the updater keeps cyclic value updates out while the drive write
                // runs; the finally block resumes it on every exit, including the returns from the
                // catch blocks.
                this.ItemValueUpdater.Suspend(true);
                return drive.WriteValue(item, value, out actualValue);
            }
            catch (ThreadAbortException exc)
            {
                Logger.Error(exc.Message);
                actualValue = null;
                return ParameterWriteResult.Failed;
            }
            catch (Exception ex)
            {
                Logger.Error("Write value error" + ex.ToString());
                // Any exception other than a thread abort also shows the generic error box to the
                // user, besides logging it.
                MessageBox.Show(Resources.NecessaryErrorTitle, Resources.NecessaryErrorMessage, MessageBoxButton.OK,
                    MessageBoxImage.Error);
                actualValue = null;
                return ParameterWriteResult.Failed;
            }
            finally
            {
                this.ItemValueUpdater.Suspend(false);
            }
        }
    }

    /// <summary>
    /// Writes a value for a given opc address
    /// </summary>
    /// <param name="opcAddress">The opc server address</param>
    /// <param name="value">The value to write</param>
    public int WriteValue(string opcAddress, object value)
    {
        lock (_syncRoot)
        {
            // A denied address returns -1, the same code WriteValues uses for invalid arguments.
            if (IsAllowedToWrite(opcAddress) == false)
            {
                Logger.Debug($"Writing to Opc address {opcAddress} is not allowed");
                return -1;
            }

            this.ItemValueUpdater.Suspend(true);

            // Uses WriteValues with one-element arrays and discards the read-back values.
            // WriteValues takes _syncRoot again, which is fine because C# locks are reentrant on
            // the same thread.
            var isWriteSuccessful = WriteValues(new[] { opcAddress }, new[] { value }, out _);
            this.ItemValueUpdater.Suspend(false);

            return isWriteSuccessful;
        }
    }

    /// <summary>
    /// Writes a value for a given opc address
    /// </summary>
    /// <param name="opcAddress">The opc server address</param>
    /// <param name="value">The value to write</param>
    public int WriteValueOnly(string opcAddress, object value)
    {
        // Unlike the other write paths, this one takes no _syncRoot lock and writes straight
        // through the accessor with no read-back.
        if (IsAllowedToWrite(opcAddress) == false)
        {
            Logger.Debug($"Writing to Opc address {opcAddress} is not allowed");
            return -1;
        }

        try
        {
            this.ItemValueUpdater.Suspend(true);

            // The accessor's result is passed through unchanged; SendUserAuthenticationProcessData
            // treats only 0 as success.
            return _opcAccessor.WriteValue(opcAddress, value);
        }
        finally
        {
            this.ItemValueUpdater.Suspend(false);
        }
    }

    /// <summary>
    /// Writes an array of values at once to the drives
    /// </summary>
    /// <param name="opcAddresses">The opc server address</param>
    /// <param name="values">The value to write</param>
    /// <param name="valuesRead">Values read from the ocp server</param>
    public override int WriteValues(string[] opcAddresses, object[] values, out object[] valuesRead)
    {
        // Fewer values than addresses is rejected, while extra values are ignored: 3 addresses
        // with 2 values returns -1, and 2 addresses with 3 values writes 2.
        if (opcAddresses == null || values == null || opcAddresses.Length > values.Length)
        {
            valuesRead = new object[0];
            return -1;
        }

        // Denied addresses are dropped silently while pairs stay aligned: for addresses [A,B,C]
        // with B denied, [A,C] are written with values[0] and values[2].
        var allowedOpcAdresses = new List<string>();
        var allowedValues = new List<object>();

        for (var i = 0; i < opcAddresses.Length; i++)
        {
            var opcAddress = opcAddresses[i];
            if (!IsAllowedToWrite(opcAddress))
            {
                continue;
            }

            allowedOpcAdresses.Add(opcAddress);
            allowedValues.Add(values[i]);
        }

        // Filtering runs before the lock, so only the accessor write and the read-back are
        // serialized.
        lock (_syncRoot)
        {
            this.ItemValueUpdater.Suspend(true);
            try
            {
                var count = _opcAccessor.WriteValues(allowedOpcAdresses.ToArray(), allowedValues.ToArray());
                if (count == 0)
                {
                    // On success the values are read back for all the original addresses,
                    // including those filtered out as denied.
                    valuesRead = ReadValues(opcAddresses, false);
                    return 0;
                }

                // Only a count of exactly 1 shows the error box; any other nonzero count returns
                // silently with an empty valuesRead.
                if (count == 1)
                {
                    MessageBox.Show(Resources.NecessaryErrorTitle, Resources.NecessaryErrorMessage, MessageBoxButton.OK, MessageBoxImage.Error);
                }

                valuesRead = new object[0];
                return count;
            }
            finally
            {
                this.ItemValueUpdater.Suspend(false);
            }
        }
    }

    #region Overrides of ServerBase

    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="disposing">Flag to indicate that Unmanged resources can be released</param>
    private bool voqMpphqWF2;

    protected override void Dispose(bool disposing)
    {
        // Base disposal runs on every call; the flag below only guards the OPC-specific release.
        base.Dispose(disposing);
        if (voqMpphqWF2)
        {
            return;
        }

        if (_opcMonitoringCallback != null)
        {
            _opcMonitoringCallback.Dispose();
        }

        if (_bluetoothConnection is IDisposable connection)
        {
            connection.Dispose();
        }

        // Deactivates and deletes the subscription group first, then ClearGroups empties the
        // remaining group containers.
        ReleaseOpcRessources();
        ClearGroups();
        // The flag is set only after releasing, so an exception above leaves it false and a later
        // Dispose call tries again.
        voqMpphqWF2 = true;
    }

    #region Overrides of DriveBaseExtension

    protected override void DriveUserAuthenticationStateChangedHandler(object sender, UserAuthenticationStateChangedEventArgs args)
    {
        base.DriveUserAuthenticationStateChangedHandler(sender, args);
        if (args == null)
        {
            return;
        }

        // Each authentication state change re-checks whether the shared connection warning must be
        // raised for that drive.
        RegisterAsDefaultSharedConnectionAsNecessary((IBaseDrive)args.Drive);
    }

    protected sealed override bool SendUserAuthenticationProcessData(int channel, int driveNode, byte[] data)
    {
        // A disconnected drive yields false without any write attempt.
        if (!DriveConnected(channel, driveNode))
        {
            return false;
        }

        var opcAdress = OpcAddresses.OpcAddress.CreateString(channel, driveNode, OpcAddresses.OpcAddress.UserAuthenticationProcessData);
        // WriteValueOnly returns -1 for a denied address, so only an actual successful write
        // counts.
        return WriteValueOnly(opcAdress, data) == 0;
    }

    #endregion

    #endregion

    #region Private Functions

    /// <summary>
    /// Convert UInt32 from little endian to big endian.
    /// </summary>
    /// <param name="x">The value need to be convert.</param>
    /// <returns>Results to convert.</returns>
    private static uint SwapEndian(uint x)
    {
        // Reverses the four bytes: 0x11223344 becomes 0x44332211. The masked parts never overlap,
        // so adding them equals OR-ing them, and the zero start value adds nothing.
        var x1 = x;
        var x0 = 0u;
        return x0
               + ((x1 & 0xFF000000U) >> 24)
               + ((x1 & 0x00FF0000U) >> 8)
               + ((x1 & 0x0000FF00U) << 8)
               + ((x1 & 0x000000FFU) << 24);
    }

    /// <summary>
    /// Bind opc drive
    /// Then the userAuthStatechangeEvent are binded to default drive
    /// </summary>
    /// <param name="drive"></param>
    /// <returns></returns>
    private bool BindOpcDrive(IOpcDrive drive)
    {
        if (drive == null)
        {
            Logger.Debug("Cannot add drive error");
            return false;
        }

        // Removing the handler before adding it keeps a single subscription if the same drive is
        // bound twice, though the drive is still added to _drives again.
        drive.UserAuthenticationStateChanged -= DriveUserAuthenticationStateChangedHandler;
        drive.UserAuthenticationStateChanged += DriveUserAuthenticationStateChangedHandler;
        _drives.Add(drive);
        // A newly bound drive may immediately raise the unsecure-connection notification.
        RegisterAsDefaultSharedConnectionAsNecessary(drive);

        return true;
    }

    /// <summary>
    /// Browse the sub groups of a given opc group
    /// </summary>
    /// <param name="parent">The group to browse</param>
    /// <returns>The sub groups found</returns>
    private IList<OpcGroup> GetSubGroups(OpcGroup parent)
    {
        // Takes _itemReaderLock and then _opcItemsRegisterLock, in that order, while value updates
        // are suspended.
        lock (_itemReaderLock)
        {
            this.ItemValueUpdater.Suspend(true);
            // Yields the rest of the time slice to other ready threads.
            Thread.Sleep(0);
            var groups = new List<OpcGroup>();
            lock (_opcItemsRegisterLock)
            {
                // The browser keeps a current position, so navigating, reading branches and
                // returning to root all happen while _opcItemsRegisterLock is held, which keeps
                // them from interleaving with other code holding that lock.
                _opcBrowser.NavigateTo(parent);
                try
                {
                    // A browse failure is logged and an empty list is returned, and the browser
                    // still goes back to root.
                    groups = new List<OpcGroup>(_opcBrowser.GetBranchesNames().Select(name => new OpcGroup(name, parent, Logger)));
                }
                catch (Exception ex)
                {
                    Logger.Error("Browse opc groups error" + ex.ToString());
                }

                _opcBrowser.GoToRootFrom(parent);
            }

            this.ItemValueUpdater.Suspend(false);
            return groups;
        }
    }

    private void RegisterAsDefaultSharedConnectionAsNecessary(IBaseDrive drive)
    {
        // Notifies only for a shared connection with a connected drive whose authentication
        // feature is both implemented and enabled; a null flag counts as false.
        if (!IsSharedConnection)
        {
            return;
        }

        if (drive == null || !drive.IsConnected)
        {
            return;
        }

        // The cast throws InvalidCastException for a drive that does not implement
        // IAuthenticatedDrive.
        var isImplemented = ((IAuthenticatedDrive)drive).IsUserAuthenticationFeatureImplemented;
        var isEnabled = ((IAuthenticatedDrive)drive).IsUserAuthenticationFeatureEnabled;
        if (isImplemented is null or false)
        {
            return;
        }

        if (isEnabled is null or false)
        {
            return;
        }

        UnityContainer.Resolve<ISharedConnectionNotificationResolver>().NotifyAboutUnsecureConnection();
    }

    /// <summary>
    /// Release drivers
    /// </summary>
    private void ReleaseDrivers()
    {
        // The null test runs before the lock to skip locking when already released, and again
        // inside it because another thread may have released the list meanwhile.
        if (_drives == null)
        {
            return;
        }

        lock (DriveListInitLock)
        {
            if (_drives == null)
            {
                return;
            }

            foreach (var drive in _drives)
            {
                if (drive != null)
                {
                    // Detaching the handler stops released drives from calling back into this
                    // server.
                    drive.UserAuthenticationStateChanged -= DriveUserAuthenticationStateChangedHandler;
                }
            }

            _drives.Clear();
            _drives = null;
        }
    }

    /// <summary>
    /// Release OPC resource
    /// </summary>
    private void ReleaseOpcRessources()
    {
        // Without a monitoring subscription there is nothing to release.
        if (_opcMonitoringCallback == null)
        {
            return;
        }

        var errors = IntPtr.Zero;
        var serverHandles = new int[1];
        serverHandles[0] = _opcMonitoringCallback.OPC_subscribeGroupID;
        try
        {
            //deactivate the subscribed item
            _opcMonitoringCallback.OPC_subscribeGroup.SetActiveState(1, serverHandles, 0, out errors);

            //clean callback connection
            _opcMonitoringCallback.callBackConnection.Unadvise(_opcMonitoringCallback.pwdCookie);
        }
        catch (Exception ex)
        {
            // Unsubscribe failures are only logged; the group is still deleted and the callback
            // cleared.
            Logger.Error("Unsubscibe opc group error" + ex.ToString());
        }

        //Release Subscribed group
        _groupManager.DeleteGroup(_opcMonitoringCallback.OPC_subscribeGroupID);
        _opcMonitoringCallback.OPC_subscribeGroupID = 0;

        //Clean subscribe grp
        _opcMonitoringCallback.OPC_subscribeGroup = null;
        // Clearing the field makes any later call return at the first check.
        _opcMonitoringCallback = null;
    }

    private void ClearGroups()
    {
        _commonGroupContainer.Clear();
        _groupManager.Clear();
    }

    /// <summary>
    /// Create the opc server and hand it to the browser, group manager and item accessor
    /// </summary>
    /// <returns>True if the server was created</returns>
    private bool InitializeOpcServer()
    {
        Logger.Info(typeof(OpcServer), "Creating opc server");
        // The shared flag is read before creating the server because the creator takes it as an
        // argument.
        IsSharedConnection = _sharedCommunicationProvider.IsShared;
        // The creator fills _opcServerLock through ref. Browser, group manager and accessor are
        // initialized even when creation failed, and each `as` cast yields null if the object
        // lacks that interface.
        var created = OPCServerCreator.CreateServer(ref _opcServerLock, IsSharedConnection);
        _opcBrowser?.Initialize(_opcServerLock as IOPCBrowseServerAddressSpace);
        _groupManager.Initialize(_opcServerLock as IOPCServer);
        _opcAccessor.Initialize(_opcServerLock as IOPCItemIO);
        if (!created)
        {
            Logger.Error("Create opc server error");
        }

        return created;
    }

    #endregion

    #region Global Functions

    private static bool InternalArrayValidation(object items, object indices, object values, out object[] result)
    {
        // Any null input returns false with a null result.
        if (items == null || indices == null || values == null)
        {
            result = null;
            return false;
        }

        // The result is sized to items; with no values every entry stays null and the method still
        // returns true.
        result = new object[((Array)items).Length];
        if (((Array)values).Length == 0)
        {
            return true;
        }

        for (var i = 0; i < ((Array)items).Length; i++)
        {
            // Each item position maps through indices into values, and a negative index gives
            // null: indices [2,-1] with values [a,b,c] gives [c,null].
            var index = ((int[])indices)[i];
            result[i] = index >= 0 ? ((object[])values)[index] : null;
        }

        return true;
    }

    #endregion
}
