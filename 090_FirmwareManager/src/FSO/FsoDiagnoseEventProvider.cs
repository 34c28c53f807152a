/*
 * Finds the newest fault-log entry with the FSO boot diagnose code on a drive and tests bits 14
 * and 15 of its hexadecimal aux code. GetFsoBootFaults filters and sorts the drive's messages,
 * GetLastFsoDiagnoseEvent takes the first one, and the two bit checks read that entry. A null or
 * disconnected drive, or an error while reading the log, is logged and gives no event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
    public class FsoDiagnoseEventProvider : IFsoDiagnoseEventProvider
    {
        private const int fpgaBit = 14;
        private const string fsoBootDiagnoseEventCode = "B791";
        private const int swBit = 15;
        private readonly ICustomLogger logger;

        public FsoDiagnoseEventProvider(ICustomLogger logger)
        {
            this.logger = logger;
        }

        public FaultLogMessage GetLastFsoDiagnoseEvent(IUiDrive drive)
        {
            // The list is sorted newest first, so this is the latest event; an empty list gives
            // null.
            return GetFsoBootFaults(drive).FirstOrDefault();
        }

        public bool IsFpgaBitSet(FaultLogMessage message)
        {
            return IsBitSet(message, fpgaBit);
        }

        public bool IsSwBitSet(FaultLogMessage message)
        {
            return IsBitSet(message, swBit);
        }

        private static bool IsBitSet(FaultLogMessage message, int bit)
        {
            // A null message, or a blank fault or aux code, counts as bit not set and does not
            // reach the hex parse.
            if (message == null || string.IsNullOrWhiteSpace(message.Fault) ||
                string.IsNullOrWhiteSpace(message.AuxCode))
            {
                return false;
            }

            const int radix = 16;
            const int oneLeftShifted = 1;
            const long bitsAsZeros = 0x0;

            // Messages with any other fault code report false, so the bits are only read from boot
            // diagnose events.
            if (!string.Equals(message.Fault.Trim(), fsoBootDiagnoseEventCode, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // Example: aux code "8000" parses to 0x8000; 0x8000 & (1 << 15) is nonzero, so the SW
            // check is true, and 0x8000 & (1 << 14) is zero, so the FPGA check is false. Text that
            // is not hexadecimal or does not fit in 32 bits makes Convert.ToUInt32 throw.
            var tuningCyclesAsInt = Convert.ToUInt32(message.AuxCode, radix);
            return (tuningCyclesAsInt & (oneLeftShifted << bit)) != bitsAsZeros;
        }

        private List<FaultLogMessage> GetFsoBootFaults(IUiDrive drive)
        {
            if (drive == null || !drive.IsConnected)
            {
                logger.Error("Drive null or disconnected");
                return new List<FaultLogMessage>();
            }

            try
            {
                // The fault code is trimmed and compared case-insensitively, the same way IsBitSet
                // compares it.
                return drive
                    .GetFaultLogger()
                    .GetMessages()
                    .Where(q => !string.IsNullOrWhiteSpace(q?.Fault) &&
                                string.Equals(q.Fault.Trim(), fsoBootDiagnoseEventCode,
                                    StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(x => x.GetTime())
                    .ToList();
            }
            catch (Exception ex)
            {
                logger.Error($"Issue fetching FSO boot diagnose event: {ex}");
                return new List<FaultLogMessage>();
            }
        }
    }
}
