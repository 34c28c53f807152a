/*
 * Converts drive event-logger and fault-logger entries into FaultLogMessageGarrotro records, and
 * also handles disposal, sending of user-authentication data and registration of drives for the
 * server. Both converters build the same drive label from name, channel and node, turn the entry's
 * start time into a text timestamp through ReadDriveTime, format the base and aux codes with
 * ASCX80DisplayConverter using the high byte of each formatUnit, and add description plus
 * instruction text from the matching text lookups. The fault converter also turns the extra
 * parameter and file-reference items into the Extra string. Dispose releases the wrapper and the
 * reset event, guarded by a flag.
 */
using GarrotroCommWrapper;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Core.Modules.FaultLogger;

namespace Core.Modules.OpcServer.GarrotroComm
{
    public abstract partial class BaseGarrotroServer : Wrapper.ServerBase, Lib.Interface.IGarrotroServer
    {
        /// <summary>
        /// Builds a message for an event-logger entry; unlike the fault converter it sets no Status
        /// or FileRef, leaves AuxCodeInfo empty and Extra null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal FaultLogMessageGarrotro ConvertEventLoggerItem(string driveName, int channel, int node, EventLoggerItem eventItem)
        {
            FaultLogMessageGarrotro result = new FaultLogMessageGarrotro();
            result.Drive = driveName + Constv.C_NET_DRIVE_ROW_DETAIL + channel + Constv.C_NET_DRIVE_ROW_CHANNEL + node + Constv.C_NET_DRIVE_ROW_NODE;
            // Warning is the default; the switch overrides it only for the listed event type
            // values, so any other value stays a warning.
            result.Type = Constv.C_NET_IEC_WARNING_TEXT;

            switch (eventItem.DataItem.EventType)
            {
                case 1:
                case 4:
                case 7:
                    result.Type = Constv.C_NET_IEC_FAULT_TEXT;
                    break;
                case 3:
                case 6:
                    result.Type = Constv.C_NET_IEC_EVENT_TEXT;
                    break;
                default:
                    break;
            }

            // Status 2 or 3 appends the suffix to whichever type was chosen; the text lookups
            // below test both the plain and the suffix constants, so a type matching none of them
            // gets no lookup text.
            ushort state = eventItem.DataItem.EventStatus;
            if (state == 2 || state == 3)
            {
                result.Type += Constv.C_NET_IEC_TYPE_SUFFIX;
            }

            // Only ticks and days are copied in; dts goes to ReadDriveTime by ref and its calendar
            // fields are read afterwards, and the DateTime constructor throws if they do not form
            // a valid date.
            DRIVE_TIME_STRUCT dts = new DRIVE_TIME_STRUCT()
            {
                ticks = eventItem.DataItem.TimeStart.ticks,
                days = eventItem.DataItem.TimeStart.days
            };
            ReadDriveTime(ref dts);
            DateTime eventDateTime = new DateTime(dts.year, dts.month, dts.day, dts.hour, dts.minute, dts.second, dts.millsecond);
            // The format keeps whole seconds, so the milliseconds passed to DateTime are not
            // shown.
            result.Time = eventDateTime.ToString(@"yyyy-MM-dd HH:mm:ss");

            result.Code = eventItem.DataItem.BaseCode.ToString();

            // Integer division by 256 keeps the high byte of formatUnit as the display format,
            // e.g. formatUnit 0x0312 gives format 3.
            ushort codeFormat = (ushort)(((BaseCodeEventInterface)eventItem.DataInterface.BaseCode).formatUnit / 256u);
            uint mainCode = eventItem.DataItem.BaseCode;
            result.Fault = Core.Lib.BaseClass.ASCX80DisplayConverter.FormatToString(mainCode, codeFormat, false, null);

            // A zero aux code is not formatted and yields an empty AuxCode.
            if (eventItem.DataItem.AuxCode != 0)
            {
                uint auxCode = eventItem.DataItem.AuxCode;
                ushort auxFormat = (ushort)(((AuxCodeEventInterface)eventItem.DataInterface.AuxCode).formatUnit / 256u);
                result.AuxCode = Core.Lib.BaseClass.ASCX80DisplayConverter.FormatToString(auxCode, auxFormat, false, null);
            }
            else
            {
                result.AuxCode = "";
            }

            string instructionElementDescription = "";
            string notificationType = result.Type;
            if (notificationType == Constv.C_NET_IEC_FAULT_TEXT || notificationType == Constv.C_NET_IEC_FAULT_SUFFIX_TEXT)
            {
                result.Description = GetFaultText(channel, node, eventItem.DataItem.BaseCode);
                instructionElementDescription = GetFaultTextInstruction(channel, node, eventItem.DataItem.BaseCode);
            }
            else if (notificationType == Constv.C_NET_IEC_WARNING_TEXT || notificationType == Constv.C_NET_IEC_WARNING_SUFFIX_TEXT)
            {
                result.Description = GetAlarmText(channel, node, eventItem.DataItem.BaseCode);
                instructionElementDescription = GetAlarmTextInstruction(channel, node, eventItem.DataItem.BaseCode);
            }
            else if (notificationType == Constv.C_NET_IEC_EVENT_TEXT || notificationType == Constv.C_NET_IEC_EVENT_SUFFIX_TEXT)
            {
                result.Description = GetEventText(channel, node, eventItem.DataItem.BaseCode);
                instructionElementDescription = GetEventTextInstruction(channel, node, eventItem.DataItem.BaseCode);
            }

            // The space goes in only when instruction text exists, so a missing instruction leaves
            // no trailing space.
            if (!string.IsNullOrEmpty(instructionElementDescription))
            {
                result.Description += Constv.C_NET_ASCII_SPACE;
            }
            result.Description += instructionElementDescription;

            result.AuxCodeInfo = "";
            result.Extra = null;

            return result;
        }

        /// <summary>
        /// Builds a message for a fault-logger entry, adding Status, AuxCodeInfo, FileRef and an
        /// Extra string built from the extra items.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal FaultLogMessageGarrotro ConvertFaultLoggerItem(string driveName, int channel, int node, FaultLoggerItem faultItem)
        {
            FaultLogMessageGarrotro result = new FaultLogMessageGarrotro();
            result.Drive = driveName + Constv.C_NET_DRIVE_ROW_DETAIL + channel + Constv.C_NET_DRIVE_ROW_CHANNEL + node + Constv.C_NET_DRIVE_ROW_NODE;
            result.Type = Constv.C_NET_IEC_FAULT_TEXT;

            // Only event type 7 gets the suffixed fault type; EventStatus is not consulted here.
            if (faultItem.DataItem.EventType == 7)
            {
                result.Type = Constv.C_NET_IEC_FAULT_SUFFIX_TEXT;
            }

            DRIVE_TIME_STRUCT dts = new DRIVE_TIME_STRUCT()
            {
                ticks = faultItem.DataItem.TimeStart.ticks,
                days = faultItem.DataItem.TimeStart.days
            };
            ReadDriveTime(ref dts);
            DateTime date = new DateTime(dts.year, dts.month, dts.day, dts.hour, dts.minute, dts.second, dts.millsecond);
            result.Time = date.ToString(@"yyyy-MM-dd HH:mm:ss");

            // AuxCodeInfo holds the raw decimal aux code, so a zero code gives "0" here while
            // AuxCode below stays empty.
            result.AuxCodeInfo = faultItem.DataItem.AuxCode.ToString();
            result.Code = faultItem.DataItem.BaseCode.ToString();

            if (faultItem.DataItem.AuxCode != 0)
            {
                uint auxCode = faultItem.DataItem.AuxCode;
                ushort auxFormat = (ushort)(((AuxCodeInterface)faultItem.DataInterface.AuxCode).formatUnit / 256u);
                result.AuxCode = Core.Lib.BaseClass.ASCX80DisplayConverter.FormatToString(auxCode, auxFormat, false, null);
            }
            else
            {
                result.AuxCode = string.Empty;
            }

            // Status is the first two bytes of src in memory order as lowercase hex with a hyphen;
            // on a little-endian machine src 0x2B1A gives "1a-2b".
            result.Status = BitConverter.ToString(BitConverter.GetBytes(faultItem.DataItem.TimeStart.src), 0, 2).ToLower(CultureInfo.InvariantCulture);

            ushort codeFormat = (ushort)(((BaseCodeInterface)faultItem.DataInterface.BaseCode).formatUnit / 256u);
            uint mainCode = faultItem.DataItem.BaseCode;
            result.Fault = Core.Lib.BaseClass.ASCX80DisplayConverter.FormatToString(mainCode, codeFormat, false, null);

            result.Description = GetFaultText(channel, node, faultItem.DataItem.BaseCode);
            string instructionElementDescription = GetFaultTextInstruction(channel, node, faultItem.DataItem.BaseCode);
            if (!string.IsNullOrEmpty(instructionElementDescription))
            {
                result.Description += Constv.C_NET_ASCII_SPACE;
            }
            result.Description += instructionElementDescription;

            string dateValueForFileID = "";
            // Each non-null parameter item appends prefix, group index, separator, value text,
            // separator and unit name; null items are skipped.
            int DPCount = faultItem.DataItem.GetNumberOfExtraParameterItems();
            for (int i = 0; i < DPCount; i++)
            {
                ParameterDataItem param = (ParameterDataItem)faultItem.DataItem.GetParameterDataItem(i);
                if (null == param)
                {
                    continue;
                }

                // The low byte of formatUnit selects the unit, while the high byte below selects
                // scaling.
                string unitText = providedGarrotroWrapper.GetUnitName(channel, node, (uint)(param.formatUnit % 256));
                double paramData = param.data;
                string valueText = paramData.ToString();
                // Scale below 10 divides the truncated integer by 10^scale, e.g. data 1234 with
                // scale 2 gives 12.34; scale 20 to 23 prints hex; any other scale keeps the plain
                // double text.
                int scale = param.formatUnit / 256;
                if (scale < 10)
                {
                    paramData = (int)param.data;
                    paramData /= Math.Pow(10d, scale);
                    valueText = paramData.ToString();
                }
                else if (scale >= 20 && scale < 24)
                {
                    // Convert.ToUInt32 rounds the double and throws OverflowException for negative
                    // values or values above the UInt32 range.
                    valueText = string.Format(Constv.C_NET_PARAMETER_HEX_FORMAT, Convert.ToUInt32(paramData));
                }

                dateValueForFileID = dateValueForFileID + Constv.C_NET_PARAMETER_PREFIX + param.groupIndex + Constv.C_NET_PARAMETER_SEPARATOR + valueText + Constv.C_NET_PARAMETER_SEPARATOR + unitText;
            }

            int fileRefCount = faultItem.DataItem.GetNumberOfExtraReferenceItems();
            // FileRef is cleared at the start of each pass, so it ends up holding only the last
            // item's reference, null if that item is null, and it is left untouched when there are
            // no items.
            for (int i = 0; i < fileRefCount; i++)
            {
                result.FileRef = null;
                FileReferenceDataItem fileReference = (FileReferenceDataItem)faultItem.DataItem.GetReferenceDataItem(i);
                if (null == fileReference)
                {
                    continue;
                }
                result.FileRef = fileReference.fileRef;
                dateValueForFileID += Constv.C_NET_FILE_REF_PREFIX;
                dateValueForFileID += fileReference.fileRef.ToString();
            }

            // Extra is empty when there are neither parameters nor file references.
            result.Extra = dateValueForFileID;

            return result;
        }

        // Whether Dispose already ran.
        private bool b3CMn743fJr;

        /// <summary>
        /// base.Dispose runs on every call, before the flag check; this class's own resources are
        /// released only on the first call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (b3CMn743fJr)
                return;

            GC.SuppressFinalize(this);

            if (providedGarrotroWrapper != null)
            {
                // ItemValueUpdater is stopped only while providedGarrotroWrapper is still set.
                if (ItemValueUpdater != null)
                    ItemValueUpdater.Stop();

                // Clearing the field after disposal lets later code that checks it for null skip
                // the disposed wrapper.
                providedGarrotroWrapper.Dispose();
                providedGarrotroWrapper = null;
            }

            if (manualResetEvent != null)
            {
                manualResetEvent.Dispose();
                manualResetEvent = null;
            }

            // The flag is set last, so a call that throws part-way leaves it unset.
            b3CMn743fJr = true;
        }

        /// <summary>
        /// Returns false when the drive is not connected or data is null; otherwise true only when
        /// the wrapper returns 0, and the passwordAge value it hands back is not used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected sealed override bool SendUserAuthenticationProcessData(int channel, int driveNode, byte[] data)
        {
            if (!DriveConnected(channel, driveNode))
                return false;

            if (data == null)
                return false;

            ushort passwordAge = 0xFFFF;
            return providedGarrotroWrapper.SendUserAuthenticationLogOnData(channel, driveNode, data, ref passwordAge) == 0;
        }

        /// <summary>
        /// Adds a drive to connectedDrives and attaches the authentication handler; a null drive is
        /// ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterDrive(GarrotroDrive drive)
        {
            if (drive == null)
                return;

            // Removing before adding keeps the handler attached only once even if the same drive
            // is registered again.
            drive.UserAuthenticationStateChanged -= DriveUserAuthenticationStateChangedHandler;
            drive.UserAuthenticationStateChanged += DriveUserAuthenticationStateChangedHandler;
            connectedDrives.Add(drive);
        }
    }
}
