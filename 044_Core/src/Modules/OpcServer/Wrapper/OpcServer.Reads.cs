/*
 * Reads values from OPC addresses for drives; each read method checks addresses with
 * IsAllowedToRead and handles failures by logging, plus a modal message box for general
 * exceptions, instead of throwing. A single read with a format goes straight to _opcAccessor. A
 * single read with an ItemType goes through the array overload. That overload maps the allowed
 * addresses with MapAndCheckBeforeRead, reads them under _opcItemsRegisterLock, converts them with
 * OpcValuesConverter and passes the result, with readIndices, to InternalArrayValidation. The salt
 * and FSO message readers build addresses from the channel and node and read through ReadValue.
 * ReBrowseDrive shuts down and removes a drive from _drives, browses the groups up to twice for a
 * drive of the same name, and puts the new drive at the old index.
 */
using Core.Lib.Interface;
using Core.Lib.Safety;
using Core.Utils;
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;

namespace Core.Modules.OpcServer.Wrapper
{
    public partial class OpcServer : ServerBase, IOpcServer, IServer, IRadiusAuthenticatedServer, IAuthenticatedServer, IDisposable
    {
        /// <summary>
        /// Returns SapMsg.SAP_RET_FAIL when the read yields null or text that does not parse, because a
        /// null value formats to an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SapMsg ReadMessageFromFSOModule(int channel, int driveNode)
        {
            // For channel 1 and node 3 the address is "DL1.Node[3].[FSO]SapMessageRead".
            var readValue = ReadValue(
                $"DL{channel}.Node[{driveNode}].[FSO]SapMessageRead");

            // The value is turned into text by interpolation before parsing, so any value type the
            // read returns is accepted as long as its text names a SapMsg member.
            return EnumParser.ParseEnum($"{readValue}", SapMsg.SAP_RET_FAIL);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override byte[] ReadUserAuthenticationLogOnDataEncryptionSalt(int channel, int driveNode)
        {
            // Stays null unless the read returns a byte array, so the caller gets null both on
            // failure and on a value of another type.
            byte[] retVal = null;
            var saltOpcAddresss = $"DL{channel}.Node[{driveNode}].[AUT].[AUT].UserAuthenticationLogOnDataEncryptionSalt";

            try
            {
                var readValue = ReadValue($"{saltOpcAddresss}");

                // The "as" cast yields null rather than throwing when the value is not a byte[],
                // and that null is then logged as "NULL".
                retVal = readValue as byte[];

                // Only the runtime type and the length of the salt are logged, never its bytes.
                Logger?.Debug($"Read '{saltOpcAddresss}' : '{(retVal == null ? "NULL" : $"{readValue.GetType()} | {retVal.Length}")}'");
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the method returns null rather than
                // throwing.
                Logger?.Warn($"Read Logon Data '{saltOpcAddresss}' Exception: {ex.ToString()}");
            }

            return retVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override byte[] ReadUserAuthenticationSharedSecretEncryptionSalt(int channel, int driveNode)
        {
            // Same pattern as the log-on salt read: null on a non-byte[] value or on any
            // exception.
            byte[] retVal = null;

            var saltOpcAddresss = $"DL{channel}.Node[{driveNode}].[AUT].[AUT].UserAuthenticationSharedSecretEncryptionSalt";

            try
            {
                var readValue = ReadValue($"{saltOpcAddresss}");

                retVal = readValue as byte[];

                // As with the log-on salt, only the type and length are written to the debug log.
                Logger?.Debug($"Read '{saltOpcAddresss}' : '{(retVal == null ? "NULL" : $"{readValue.GetType()} | {retVal.Length}")}'");
            }
            catch (Exception ex)
            {
                Logger?.Warn($"Read Shared Secret Data '{saltOpcAddresss}' Exception: {ex.ToString()}");
            }

            return retVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ReadValue(string opcAddress, OPC_COM_VARENUM format)
        {
            // Denied addresses are never sent to the accessor, and the caller cannot tell a denial
            // from a failed read because both return null.
            if (!IsAllowedToRead(opcAddress))
            {
                Logger?.Warn($"Address read denied: '{opcAddress}'");
                return null;
            }

            try
            {
                // The accessor fills value through an out parameter in the requested COM variant
                // format.
                _opcAccessor.ReadValue(opcAddress, out object value, format);

                return value;
            }
            catch (ThreadAbortException threadAbortException)
            {
                // A thread abort is only logged, with no message box, so a shutting-down thread
                // does not raise a dialog.
                Logger?.Error(threadAbortException.ToString());

                return null;
            }
            catch (Exception ex)
            {
                Logger?.Error("Opc Read Exception: " + ex.ToString());

                // MessageBox.Show is modal and blocks the calling thread until the user dismisses
                // it, so a failed read on the UI thread stalls it until then.
                MessageBox.Show("Error Reading from Drive. Check Log File for the full error information!",
                    "Opc Read Exception", MessageBoxButton.OK, MessageBoxImage.Error);

                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ReadValue(string opcAddress, ItemType itemType)
        {
            // The same _opcItemsRegisterLock is taken again inside ReadValues(string[],
            // ItemType[]). Monitor is re-entrant, so that nested Enter on the same thread succeeds
            // instead of deadlocking.
            object padlock = this._opcItemsRegisterLock;

            bool lockTaken = false;
            // A null or empty address returns null before the lock is taken.
            if (string.IsNullOrEmpty(opcAddress))
            {
                Logger?.Error("opcAddress is null");
                return null;
            }

            try
            {
                // Enter with ref lockTaken sets the flag only once the lock is held, so the
                // finally block releases it only when it was acquired.
                System.Threading.Monitor.Enter(padlock, ref lockTaken);

                // The address is wrapped in a one-element array. The first result is returned, or
                // null when the array call returns null or an empty array.
                return this.ReadValues(new[] { opcAddress }, new[] { itemType })?.FirstOrDefault();
            }
            catch (ThreadAbortException)
            {
                return null;
            }
            catch (Exception ex)
            {
                this.Logger?.Error("Opc Read Exception: " + ex.ToString());
                MessageBox.Show("Error Reading from Drive. Check Log File for the full error information!", "Opc Read Exception", MessageBoxButton.OK, MessageBoxImage.Hand);

                return null;
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(padlock);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object[] ReadValues(string[] opcAddresses, bool cache = false)
        {
            // Only the allowed addresses are passed on. readIndices records where each requested
            // address landed in the mapped list, for InternalArrayValidation to use.
            if (!MapAndCheckBeforeRead(
                opcAddresses,
                null,
                out var mappedOpcAddresses,
                out var _,
                out var readIndices))
            {
                Logger?.Error("read not supported");
                // Null here means the address array was null, as opposed to the empty array
                // returned after an exception.
                return null;
            }

            try
            {
                // When cache is false, the single-argument accessor overload is used instead of
                // passing false explicitly.
                var readValues = (object[])(cache ? _opcAccessor.ReadValues(mappedOpcAddresses, cache) : _opcAccessor.ReadValues(mappedOpcAddresses));

                // The mapped values are returned only when InternalArrayValidation reports
                // success; otherwise the mismatch is logged and null is returned.
                if (InternalArrayValidation(opcAddresses, readIndices, readValues, out var mappedReadValues)) return mappedReadValues;

                Logger?.Error("missmatch in 'opcAddresses', 'readIndices' and 'readValues'");

                return null;
            }
            catch (ThreadAbortException reason)
            {
                this.Logger?.Error(reason.ToString());
            }
            catch (Exception exception)
            {
                Logger?.Error("Opc Read Exception: " + exception);
                MessageBox.Show("Error Reading from Drive. Check Log File for the full error information!", "Opc Read Exception", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Both exception paths fall through to an empty array, so callers must tell null
            // (mapping or validation failure) apart from empty (exception).
            return new object[0];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object[] ReadValues(string[] opcAddresses, ItemType[] itemTypes)
        {
            object padlock = this._opcItemsRegisterLock;
            bool lockTaken = false;

            object[] readValues;
            // Mapping runs before the lock is taken, so only the accessor read and the conversion
            // are serialized.
            if (!this.MapAndCheckBeforeRead(opcAddresses, itemTypes, out string[] mappedOpcAddresses, out ItemType[] mappedItemTypes, out int[] readIndices))
            {
                this.Logger?.Error("read not supported");
                return null;
            }

            try
            {
                System.Threading.Monitor.Enter(padlock, ref lockTaken);

                // The accessor is read without cache, with one OPC type per mapped address from
                // MapItemTypeToOpc, and the raw values are then converted by OpcValuesConverter
                // against the given itemTypes.
                object[] tempReadValues = OpcValuesConverter.ConvertValues((object[])_opcAccessor.ReadValues(
                    mappedOpcAddresses,
                    mappedItemTypes.Select(t => this.MapItemTypeToOpc(t)).ToArray(),
                    false
                ), itemTypes);
                readValues = tempReadValues;
            }
            catch (ThreadAbortException)
            {
                // Unlike the single-value overload, a thread abort here yields an empty array
                // instead of null.
                return new object[0];
            }
            catch (Exception exception)
            {
                Logger?.Error("Opc Read Exception: " + exception);
                MessageBox.Show("Error Reading from Drive. Check Log File for the full error information!", "Opc Read Exception", MessageBoxButton.OK, MessageBoxImage.Hand);

                return new object[0];
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(padlock); ;
                }
            }

            // Validation runs after the lock is released, since it works only on the local arrays.
            if (InternalArrayValidation(opcAddresses, readIndices, readValues, out var returnValues)) return returnValues;

            this.Logger?.Error("missmatch in 'opcAddresses', 'readIndices' and 'readValues'");

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReBrowseDrive(IDeviceDrive drive)
        {
            // Any drive that is not an OpcDrive is left untouched and reported as not re-browsed.
            if (drive is not OpcDrive opcDrive)
            {
                return false;
            }

            string driveName = opcDrive.Name;

            opcDrive.StopUpdating();
            // The drive is shut down before the list is searched, so a false return from here on
            // leaves the old drive unusable; only its name is kept for the lookup.
            opcDrive.Shutdown();

            // Index counts the drives passed before the match; with drives named A, B and C and
            // driveName "B", the loop stops with index 1. The comparison is ordinal and
            // case-sensitive.
            int index = 0;
            bool notListed = true;
            foreach (IOpcDrive listedDrive in _drives)
            {
                if (listedDrive.Name == driveName)
                {
                    notListed = false;
                    break;
                }

                index++;
            }

            if (notListed)
            {
                return false;
            }

            // The drive is removed before the browse, so every false return after this point
            // leaves _drives one entry shorter.
            RemoveDrive(index);

            IOpcDrive newDrive = null;
            bool found = false;

            uint attempt = 0;
            // At most two browse passes are made, with a 5000 ms sleep after each miss, so a drive
            // that never reappears costs about 10 seconds before false is returned.
            while (attempt < 2)
            {
                found = false;

                foreach (OpcGroup group in GetSubGroups(null))
                {
                    // Create is called for each browsed group until the name matches, so
                    // drives built for non-matching groups are dropped without being disposed
                    // here.
                    newDrive = (IOpcDrive)_opcDriveFactory.Create(group);

                    if (newDrive == null)
                    {
                        // A null from the factory ends this pass at once, and the pass counts as a
                        // miss.
                        break;
                    }

                    if (newDrive.Name == driveName)
                    {
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    break;
                }

                Thread.Sleep(5000);
                attempt++;
            }

            if (!found || newDrive == null)
            {
                return false;
            }

            // The new drive goes back at the old index so the list order seen by callers is
            // unchanged.
            // AddDrive subscribes and initializes the new drive.
            AddDrive(index, newDrive);

            // The null-conditional call skips the refresh when no navigation instance is
            // registered.
            Core.Utils.InstanceContainer.DriveNavigationInstance?.RefreshConnectedDrivesAfterReBrowse();

            return true;
        }

        /// <summary>
        /// The addresses the user may read, with their item types (when given); readIndices holds
        /// for each address its place among them, or -1 when it is not read. False when there is
        /// nothing to map.
        /// </summary>
        private bool MapAndCheckBeforeRead(string[] opcAddresses, ItemType[] itemTypes, out string[] mappedOpcAddresses, out ItemType[] mappedItemTypes, out int[] readIndices)
        {
            // The outputs are cleared first so every return path assigns them, as required for out
            // parameters.
            mappedOpcAddresses = null;
            mappedItemTypes = null;
            readIndices = null;
            // False is returned only for a null address array or an item-type array of different
            // length. All addresses being denied still gives true, with empty mapped arrays.
            if (opcAddresses == null || (itemTypes != null && itemTypes.Length != opcAddresses.Length))
            {
                return false;
            }

            var addresses = new System.Collections.Generic.List<string>();
            var types = new System.Collections.Generic.List<ItemType>();
            readIndices = new int[opcAddresses.Length];
            for (var i = 0; i < opcAddresses.Length; i++)
            {
                if (!IsAllowedToRead(opcAddresses[i]))
                {
                    // -1 marks an address that was not read. For addresses [a, b, c] with b
                    // denied, readIndices becomes [0, -1, 1] and the mapped addresses become [a,
                    // c].
                    readIndices[i] = -1;
                    continue;
                }

                readIndices[i] = addresses.Count;
                addresses.Add(opcAddresses[i]);
                if (itemTypes != null)
                {
                    types.Add(itemTypes[i]);
                }
            }

            mappedOpcAddresses = addresses.ToArray();
            // When itemTypes is null, no types are collected and this becomes an empty array
            // rather than null.
            mappedItemTypes = types.ToArray();
            return true;
        }

        /// <summary>
        /// Every item is read in the server's canonical type; enumerations are converted after the
        /// read.
        /// </summary>
        private OPC_COM_VARENUM MapItemTypeToOpc(ItemType itemType)
        {
            // Every item type maps to VT_EMPTY, so the accessor gets the same variant type for
            // each address whatever itemType is passed.
            return OPC_COM_VARENUM.VT_EMPTY;
        }
    }
}
