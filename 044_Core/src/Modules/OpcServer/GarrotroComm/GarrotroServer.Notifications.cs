/*
 * Reads drive data through vjnyWttHDh, polls and acknowledges drive notifications, and reads and
 * writes drive parameters by string address. Each entry point parses the address into channel,
 * drive node and parameter parts, then calls vjnyWttHDh, treating a non-zero return as failure
 * wherever the return is checked. Notifications go from a heartbeat check, through a read that is
 * then acknowledged, into event arguments raised through Invoke. A write follows a fixed order:
 * resolve the number and index, write, save, read back, then report the value that was read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;
using GarrotroCommWrapper;

namespace Core.Modules.OpcServer.GarrotroComm
{
    public partial class GarrotroServer : ServerBase, IGarrotroServer
    {
        #region IOpcServer Members

        /// <summary>
        /// Fills dataItem only for the parameters "13486" and "13302"; any other parameter returns
        /// false and leaves the item untouched. The two ifs are independent, but one parameter
        /// string can match at most one of them.
        /// </summary>
        private bool IsParameterReadable(IDataItem dataItem)
        {
            bool result = false;
            OpcAddress opcAddress = new OpcAddress(dataItem.Address);

            if (opcAddress.Parameter.Equals("13486"))
            {
                // The option info must be read before the range, limit, reference and source
                // getters are called. A non-zero return stops here and leaves the item unchanged.
                if (vjnyWttHDh.ReadOptionInfo(opcAddress.Channel, opcAddress.DriveNode) != 0)
                {
                    return false;
                }

                int optionValueRange = (int)vjnyWttHDh.GetOptionValueRange(opcAddress.Channel, opcAddress.DriveNode);

                int minValue = (int)vjnyWttHDh.GetOptionMinimum(opcAddress.Channel, opcAddress.DriveNode);

                int maxValue = (int)vjnyWttHDh.GetOptionMaximum(opcAddress.Channel, opcAddress.DriveNode);

                ushort optionReference = vjnyWttHDh.GetOptionReference(opcAddress.Channel, opcAddress.DriveNode);

                int optionSource = vjnyWttHDh.GetOptionSource(opcAddress.Channel, opcAddress.DriveNode);

                string optionName = vjnyWttHDh.GetReferenceName(opcAddress.Channel, opcAddress.DriveNode, optionReference);

                // DisplayText is the name looked up for optionReference, whereas Reference stores
                // optionSource.
                dataItem.Value = optionValueRange;
                dataItem.MinValue = minValue;
                dataItem.MaxValue = maxValue;
                dataItem.Reference = optionSource;
                dataItem.DisplayText = optionName;
                result = true;
            }

            if (opcAddress.Parameter.Equals("13302"))
            {
                uint parameterCount = 0U;
                uint driveClass = 0U;
                uint driveType = 0U;
                ushort activeReference = 0;
                ushort referenceSource = 0;

                // A non-zero return means the active reference could not be read, so the item
                // keeps its old fields and the caller is told it is not readable.
                if (vjnyWttHDh.ReadActiveReference(opcAddress.Channel, opcAddress.DriveNode, ref parameterCount,
                    ref driveClass, ref driveType, ref activeReference, ref referenceSource) != 0)
                {
                    return false;
                }

                string referenceName = vjnyWttHDh.GetReferenceName(opcAddress.Channel, opcAddress.DriveNode, referenceSource);

                // The item's fields are reused for other data: Value holds the parameter count,
                // MinValue the drive type and MaxValue the drive class. The name is looked up from
                // referenceSource, while Reference stores activeReference.
                dataItem.Value = parameterCount;
                dataItem.MinValue = driveType;
                dataItem.MaxValue = driveClass;
                dataItem.Reference = activeReference;
                dataItem.DisplayText = referenceName;
                result = true;
            }

            return result;
        }

        private int GetOptionValueRange(int channel, int driveNode)
        {
            return (int)this.vjnyWttHDh.GetOptionValueRange(channel, driveNode);
        }

        /// <summary>
        /// Reads the active reference only to get the parameter count. The return code is not
        /// checked, so the result is whatever the call leaves in iParameterCount, or 0 if the call
        /// does not set it.
        /// </summary>
        private int GetParameterCount(int channel, int driveNode)
        {
            uint iDriveClass = 0U;
            uint iDriveType = 0U;
            uint iParameterCount = 0U;
            ushort usActiveReference = 0;
            ushort usReferenceSource = 0;

            this.vjnyWttHDh.ReadActiveReference(channel, driveNode, ref iParameterCount, ref iDriveClass,
                ref iDriveType, ref usActiveReference, ref usReferenceSource);

            return (int)iParameterCount;
        }

        /// <summary>
        /// Does the same unchecked read as GetParameterCount and packs the values into a result
        /// with an empty name. The referenceSource value is read but not passed on.
        /// </summary>
        public GarrotroReferenceValues GetActiveReferenceValues(int channel, int driveNode)
        {
            uint driveClass = 0U;
            uint driveType = 0U;
            uint iParameterCount = 0U;
            ushort usActiveReference = 0;
            ushort usReferenceSource = 0;

            this.vjnyWttHDh.ReadActiveReference(channel, driveNode, ref iParameterCount, ref driveClass, ref driveType,
                ref usActiveReference, ref usReferenceSource);

            GarrotroReferenceValues newMessage = new GarrotroReferenceValues((int) iParameterCount, (int) driveClass, (int) driveType, usActiveReference, "");
            return newMessage;
        }

        /// <summary>
        /// Uses the parsed address only for its channel and drive node; the parameter part plays no
        /// role in the notification poll.
        /// </summary>
        private void RecordValue(string opcAddress)
        {
            var address = new OpcAddress(opcAddress);
            this.ReadNotifications(address.Channel, address.DriveNode);
        }

        /// <summary>
        /// Raises at most one notification per call, because only one message is read and
        /// acknowledged. The list with its Contains check therefore holds either zero entries or
        /// one.
        /// </summary>
        private void ReadNotifications(int channel, int driveNode)
        {
            GarrotroCommWrapper.HeartBeatInfo heartBeatInfo = this.GetHeartBeatInfo(channel, driveNode);
            // When the heartbeat shows no pending notification, nothing is read or acknowledged.
            if (!heartBeatInfo.IsNotificationMessageFlag)
                return;

            List<uint> faultRecord = new List<uint>();

            // The flag is checked a second time. If it has cleared, the code waits 10 ms and still
            // goes on to read a message.
            heartBeatInfo = this.GetHeartBeatInfo(channel, driveNode);
            if (!heartBeatInfo.IsNotificationMessageFlag)
                Thread.Sleep(10);

            uint faultReference = this.ReadNotificationMessage(channel, driveNode);
            // A zero reference means no notification was returned, so no event is raised.
            if (faultReference != 0)
            {
                // One reference is swapped for another before it is reported: a read of 50851 is
                // raised as code 50867.
                if (faultReference == 50851u)
                    faultReference = 50867u;

                if (!faultRecord.Contains(faultReference))
                    faultRecord.Add(faultReference);
            }

            foreach (uint notificationCode in faultRecord)
            {
                var notification = new DriveNotification();
                notification.Code = notificationCode;

                var eventArgs = new DriveNotificationEventArgs();
                eventArgs.Notification = notification;
                eventArgs.Channel = channel;
                eventArgs.DriveNode = driveNode;
                // The drive name is fetched for each notification and carried in the event
                // payload.
                eventArgs.DriveName = this.vjnyWttHDh.GetDriveName(channel, driveNode);

                this.OnDriveNotification(eventArgs);
            }
        }

        private void OnDriveNotification(DriveNotificationEventArgs e)
        {
            // Raises DriveNotification inside an Action handed to Invoke, with this server as the
            // sender.
            Invoke(new Action(delegate { this.DriveNotification(this, e); }));
        }

        private uint ReadNotificationMessage(int channel, int driveNode)
        {
            uint notreference = 0U;
            this.vjnyWttHDh.ReadNotificationMessage(channel, driveNode, ref notreference);
            // The acknowledgement is sent for whatever reference was read, including 0.
            this.vjnyWttHDh.AcknowledgeNotificationMessage(channel, driveNode, notreference);
            return notreference;
        }

        /// <summary>
        /// Returns one slot per input address, in input order. A slot is null when its drive is not
        /// connected, unless the parameter is one of the three names that are read anyway. Example:
        /// for two addresses where only the first drive is connected, the result is the first value
        /// followed by null.
        /// </summary>
        public override object[] ReadValues(string[] opcAddresses, bool cache = false)
        {
            var objectArray = new object[opcAddresses.Length];
            var resultIndex = 0;
            var addresses = opcAddresses;
            var index = 0;
            while (index < addresses.Length)
            {
                var opcAddress = addresses[index];
                var address = new OpcAddress(opcAddress);
                if (IsConnected(address.Channel, address.DriveNode)
                    || address.Parameter.Equals("UNKNOWN_PARAMETER_1")
                    || address.Parameter.Equals("UNKNOWN_PARAMETER_2")
                    || address.Parameter.Equals("9999"))
                    objectArray[resultIndex++] = ReadValue(opcAddress);
                else
                    objectArray[resultIndex++] = null;
                index++;
            }

            return objectArray;
        }

        /// <summary>
        /// Ignores itemTypes and reads with cache set to false.
        /// </summary>
        public object[] ReadValues(string[] opcAddresses, ItemType[] itemTypes)
        {
            return ReadValues(opcAddresses, false);
        }


        /// <summary>
        /// Returns FAILED_TO_WRITE when the parameter number or index resolves to -1, or when the
        /// write or the read-back returns non-zero; in those cases actualValue stays null. On
        /// success, actualValue is the value read back after the save, which can differ from value.
        /// </summary>
        public override ParameterWriteResult WriteValue(IDataItem item, object value, out object actualValue)
        {
            actualValue = null;
            var opcAddress = new OpcParameterAddress(item.Address);
            // The value is converted to raw form for item.ItemType before any drive call is made.
            var value2Write = value.ToRawValue(item.ItemType);
            var parameterNumber = this.vjnyWttHDh.GetParameterNumber(opcAddress.Channel, opcAddress.DriveNode,
                opcAddress.Parameter);
            if (parameterNumber == -1)
                return ParameterWriteResult.FAILED_TO_WRITE;
            var parameterIndex = this.vjnyWttHDh.GetParameterIndex(opcAddress.Channel, opcAddress.DriveNode,
                opcAddress.Parameter, opcAddress.Index);
            if (parameterIndex == -1)
                return ParameterWriteResult.FAILED_TO_WRITE;
            var result = this.vjnyWttHDh.WriteParameter(opcAddress.Channel, opcAddress.DriveNode,
                parameterNumber, parameterIndex, value2Write);
            if (result != 0)
            {
                Logger.Error(string.Format("[{0}/{1}] can't write parameter {2} - {3} with value {4}", opcAddress.Channel,
                    opcAddress.DriveNode, parameterNumber, parameterIndex, value2Write));
                return ParameterWriteResult.FAILED_TO_WRITE;
            }
            // The save's return code is not checked; the read-back that follows decides the
            // result.
            this.vjnyWttHDh.SaveParameter(opcAddress.Channel, opcAddress.DriveNode, parameterNumber,
                parameterIndex);
            if (this.vjnyWttHDh.ReadParameter(opcAddress.Channel, opcAddress.DriveNode, parameterNumber,
                parameterIndex) != 0)
            {
                Logger.Error(string.Format("[{0}/{1}] can't read parameter: {2} - {3}", opcAddress.Channel, opcAddress.DriveNode,
                    parameterNumber, parameterIndex));
                return ParameterWriteResult.FAILED_TO_WRITE;
            }
            actualValue = this.vjnyWttHDh.GetParameterValue(opcAddress.Channel, opcAddress.DriveNode,
                parameterNumber, parameterIndex);
            return ParameterWriteResult.SUCCESS;
        }

        public IDriveParameterSource GetParameterSource(string driveName)
        {
            // First throws InvalidOperationException when no drive has the name, whereas the
            // channel and node overload returns null.
            return this.GetDrives().First(current => current.Name.Equals(driveName)).ParameterSource;
        }

        public IDriveParameterSource GetParameterSource(int channel, int drivenode)
        {
            // The null-conditional handles GetDrives returning null, and a drive that is not found
            // also gives null.
            var drive = this.GetDrives()?.FirstOrDefault(current => current.Channel == channel && current.DriveNumber == drivenode);
            if (drive == null)
                return null;
            return drive.ParameterSource;
        }

        private GarrotroCommWrapper.HeartBeatInfo GetHeartBeatInfo(int channel, int drivenode)
        {
            // Builds a fresh HeartBeatInfo and copies in only nb_maxCount from the drive. The
            // call's return code is not checked, so if the call does not set the count it stays 0.
            GarrotroCommWrapper.HeartBeatInfo heartBeatInfo = new GarrotroCommWrapper.HeartBeatInfo();
            byte nb_maxCount = 0;
            this.vjnyWttHDh.GetHeartBeatInfo(channel, drivenode, ref nb_maxCount);
            heartBeatInfo.nb_maxCount = nb_maxCount;
            return heartBeatInfo;
        }

        #endregion IOpcServer Members
    }
}
