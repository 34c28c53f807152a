/*
 * Part of the Garrotro server that reads data items, value-name lists, addresses, notifications
 * and polled properties through providedGarrotroWrapper, and closes the server handle.
 * ReadDataItem parses an address, gets a handle and value count via ReadValueNamesAndValues, has
 * the wrapper read the list, and builds the item with CreateDataItem. On the failure paths after a
 * handle is obtained, the address is removed for that handle. CloseServerHandle shares
 * manualResetEvent as a gate so that a second close does not run while one is in progress.
 */
using System.Collections.Generic;
using System.Threading;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Garrotro;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using OpcAddress = Core.Modules.OpcServer.Wrapper.OpcAddresses.OpcAddress;

namespace Core.Modules.OpcServer.GarrotroComm
{
  public abstract partial class BaseGarrotroServer : ServerBase, IGarrotroServer
  {
        /// <summary>
        /// Gets the list handle and then the value count for the parameter; both outs stay -1 on
        /// any false return. A negative count releases the handle already obtained.
        /// </summary>
        private bool ReadValueNamesAndValues(OpcParameterAddress address, out int serverHandle, out int numberOfValues)
        {
            serverHandle = -1;
            numberOfValues = -1;
            int handle;

            if (address == null)
            {
                return false;
            }

            handle = providedGarrotroWrapper.HandleOfValueNameAndValueList(address.Channel, address.Node, address.GroupIndex);

            if (handle < 0)
            {
                return false;
            }

            int count = providedGarrotroWrapper.ErrorForValueNameAndValueList(address.Channel, address.Node, address.GroupIndex, address.ParameterIndex);

            if (count < 0)
            {
                providedGarrotroWrapper.RemoveAddressForServerHandle(address.Channel, address.Node, handle);

                return false;
            }

            serverHandle = handle;
            numberOfValues = count;

            return true;
        }

        /// <summary>
        /// Returns null if the handle or count cannot be had, or if the wrapper read returns
        /// nonzero.
        /// </summary>
        private DataItem ReadDataItem(string address)
        {
            OpcParameterAddress addr;
            int serverHandle = -1;
            int numberOfValues = -1;

            addr = new OpcParameterAddress(address);

            if (!ReadValueNamesAndValues(addr, out serverHandle, out numberOfValues))
            {
                return null;
            }

            // Any nonzero result counts as failure, so the handle from ReadValueNamesAndValues is
            // released before returning null.
            if (providedGarrotroWrapper.ReadValueNameAndValueList(addr.Channel, addr.Node, serverHandle, numberOfValues) != 0)
            {
                providedGarrotroWrapper.RemoveAddressForServerHandle(addr.Channel, addr.Node, serverHandle);
                return null;
            }

            return CreateDataItem(addr.Channel, addr.Node, serverHandle, numberOfValues);
        }

        /// <summary>
        /// Byte-swaps the low 16 bits of iB and adds them into the upper half of the error code.
        /// For example, iB = 0x1234 gives 0x3412, which adds 0x34120000; bits of iB above 16 are
        /// ignored.
        /// </summary>
        private string ReadFromAdr(int serverHandle, int iA, int iB, uint _dwErrorCode)
        {
            uint swappedIndex = 0U;

            swappedIndex += (uint)((iB & 65280) >> 8);
            swappedIndex += (uint)((iB & 255) << 8);

            _dwErrorCode += swappedIndex << 16;

            return providedGarrotroWrapper.ReadFromAddress(serverHandle, iA, _dwErrorCode);
        }

        private string ReadFromAdrBySymbol(int serverHandle, int iA, uint index)
        {
            return providedGarrotroWrapper.ReadFromAddressBySymbol(serverHandle, iA, index);
        }

        /// <summary>
        /// Appends name/index pairs to dataItem.ValueNames and never clears the list, so calling
        /// this twice for the same item adds the entries twice.
        /// </summary>
        private void ReadFrmAdrByValueNameTAG(DataItem dataItem, int serverHandle, int iA, int iB, int valueNamesCount)
        {
            int dwRes = 0;

            uint[] valueIndices;
            string[] valueNames;

            if (dataItem.ValueNames == null)
            {
                dataItem.ValueNames = new List<ValueListItem>();
            }

            // The count sizes both arrays, which the wrapper then fills; zero or a negative count
            // adds nothing, though the list is still created.
            dwRes = providedGarrotroWrapper.Param_GetNumberOfValueNames(serverHandle, iA, iB, valueNamesCount);

            if (dwRes > 0)
            {
                valueIndices = new uint[dwRes];
                valueNames = new string[dwRes];

                providedGarrotroWrapper.Param_GetValueNames(serverHandle, iA, iB, valueNamesCount, dwRes, valueIndices, valueNames);

                // Item i pairs valueNames[i] with valueIndices[i], so the two arrays must be
                // filled in the same order.
                for (int i = 0; i <= dwRes - 1; i++)
                {
                    var listItem = new ValueListItem();
                    listItem.Name = valueNames[i];
                    listItem.Value = valueIndices[i];

                    dataItem.ValueNames.Add(listItem);
                }
            }
        }

        private bool CloseServerHandle()
        {
            // manualResetEvent acts as a gate: if another close already holds it, this call gives up at
            // once instead of waiting.
            if (!manualResetEvent.IsSet)
            {
                return false;
            }

            bool result;

            try
            {
                // Closing the gate before any wrapper call means a concurrent caller reaching the
                // IsSet check returns false instead of closing the same handle.
                manualResetEvent.Reset();

                int serverHandle = providedGarrotroWrapper.GetServerHandle();

                // -1 means there is no open handle, which is reported as a failed close.
                if (serverHandle == -1)
                {
                    Logger.Debug("");
                    result = false;
                }
                else
                {
                    Logger.Debug("" + serverHandle);

                    int closeResult;

                    closeResult = providedGarrotroWrapper.CloseServerHandle(serverHandle);
                    Logger.Debug("" + closeResult);

                    // A nonzero result gets one retry after a one-second pause; the result of that
                    // second attempt decides the return value.
                    if (closeResult != 0)
                    {
                        Thread.Sleep(1000);

                        closeResult = providedGarrotroWrapper.CloseServerHandle(serverHandle);
                        Logger.Debug("" + closeResult);
                    }

                    if (closeResult == 0)
                    {
                        Logger.Debug("");
                    }
                    else
                    {
                        Logger.Warn("");
                    }

                    result = closeResult == 0;
                }
            }
            finally
            {
                // Reopening the gate in finally means an exception from the wrapper does not leave
                // every later close refused.
                manualResetEvent.Set();
            }

            return result;
        }

        private void driveDataWatch_DriveNotificationReceivedHandler(DriveNotificationEventArgs notificationEventArgs)
        {
            // Subscribers run on a thread-pool task, so the notifying code does not wait for them
            // and their exceptions do not reach it.
            System.Threading.Tasks.Task.Run(() =>
              {
                
                Notification?.Invoke(this, notificationEventArgs);

              });
        }

        /// <summary>
        /// The message is acknowledged right after it is read; if the wrapper does not write
        /// message, 0 is both acknowledged and returned.
        /// </summary>
        private uint ReadNotificationMessage(int serverHandle, int parameterAddress)
        {
            uint message = 0U;

            providedGarrotroWrapper.ReadNotificationMessage(serverHandle, parameterAddress, ref message);
            providedGarrotroWrapper.AcknowledgeNotificationMessage(serverHandle, parameterAddress, message);

            return message;
        }

        /// <summary>
        /// Returns null when the address does not parse or matches neither item-name branch.
        /// </summary>
        private PolledItemPropertyValues GetDataItemPropertyValues(string address)
        {
            OpcAddress opcAddress;

            opcAddress = new OpcAddress(0, 0, string.Empty);

            if (!opcAddress.Parse(address))
            {
                Logger.Error("" + address);

                return null;
            }

            if (opcAddress.ItemName == "")
            {
                // Device values are refreshed first so the three reads that follow are taken from
                // that refresh.
                providedGarrotroWrapper.RefreshDeviceValues(opcAddress.Channel, opcAddress.Node);

                int de = (int)providedGarrotroWrapper.ReadDeValue(opcAddress.Channel, opcAddress.Node);
                int exp = (int)providedGarrotroWrapper.ReadExponent(opcAddress.Channel, opcAddress.Node);
                int mv = (int)providedGarrotroWrapper.ReadMvValue(opcAddress.Channel, opcAddress.Node);

                // The three readings are mapped into Value, Min and Max in that order.
                var values = new PolledItemPropertyValues();
                values.Value = de;
                values.Min = exp;
                values.Max = mv;

                return values;
            }

            if (opcAddress.ItemName == "")
            {
                uint dE = 0, mV = 0, exponent = 0;
                ushort decDeviceMask = 0, log10MaskX10 = 0;

                // The wrapper fills all five refs; only dE, exponent and mV are copied into the
                // result.
                providedGarrotroWrapper.ReadActiveReference(opcAddress.Channel, opcAddress.Node, ref dE, ref mV, ref exponent, ref decDeviceMask, ref log10MaskX10);

                var values = new PolledItemPropertyValues();
                values.Value = (int)dE;
                values.Min = (int)exponent;
                values.Max = (int)mV;

                return values;
            }

            return null;
        }
  }
}
