/*
 * Finds the newest fault-log entry from a connected drive whose fault code matches one fixed
 * value, and tests two flag bits of that entry's hexadecimal aux code. GetLastFsoDiagnoseEvent
 * fetches the entry, then IsFpgaBitSet or IsSwBitSet read bit 14 or bit 15 of it. A missing or
 * disconnected drive, or a failed read, yields null, and both checks then give false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.Interface;

namespace FirmwareManager.FSO {
    public class FsoDiagnoseEventProvider : IFsoDiagnoseEventProvider {
        private readonly ICustomLogger _logger;

        private const int BitFsoHifFpgaImgValid = 14;
        private const int BitFsoMainFwImgValid = 15;

        public FsoDiagnoseEventProvider(ICustomLogger logger) {
            _logger = logger;
        }

        /// <summary>
        /// Messages arrive sorted newest first, so the first one is the latest; this is null when
        /// no message matches.
        /// </summary>
        public Core.Lib.BaseClass.FaultLogMessage GetLastFsoDiagnoseEvent(IDrive drive) {
            return GetFaultLogMessages(drive)
                .FirstOrDefault();
        }

        public bool IsFpgaBitSet(Core.Lib.BaseClass.FaultLogMessage message) {
            return FlagCheck(message, BitFsoHifFpgaImgValid);
        }

        public bool IsSwBitSet(Core.Lib.BaseClass.FaultLogMessage message) {
            return FlagCheck(message, BitFsoMainFwImgValid);
        }

        /// <summary>
        /// The fault code is checked again, so a message from any source is tested only when it
        /// carries the matching code.
        /// </summary>
        private static bool FlagCheck(Core.Lib.BaseClass.FaultLogMessage message, int bit) {
            if (message == null) return false;

            if (string.IsNullOrWhiteSpace(message.Fault))
                return false;

            if (string.IsNullOrWhiteSpace(message.AuxCode))
                return false;

            if (!string.Equals(message.Fault.Trim(), "0xCFF04067", StringComparison.OrdinalIgnoreCase))
                return false;

            // Base 16 accepts an optional 0x prefix; for example, "0xC000" sets both bit 14
            // (0x4000) and bit 15 (0x8000).
            var value = Convert.ToUInt32(message.AuxCode, 16);
            return (value & (1 << bit)) != 0;
        }

        private List<Core.Lib.BaseClass.FaultLogMessage> GetFaultLogMessages(IDrive drive) {
            // An empty list rather than null lets FirstOrDefault return null without a further
            // check.
            if (drive == null || !drive.IsConnected) {
                _logger.Error("FsoDiagnoseEventProvider: Drive is null or not connected.");
                return new List<Core.Lib.BaseClass.FaultLogMessage>();
            }

            try {
                // Keeps only non-null messages with the matching code, then sorts them by GetTime
                // descending so the latest event comes first.
                return drive.GetFaultLogger().GetMessages()
                            .Where(x => x != null && !string.IsNullOrWhiteSpace(x.Fault) &&
                                        x.Fault.Trim().Equals("0xCFF04067", StringComparison.OrdinalIgnoreCase))
                            .OrderByDescending(x => x.GetTime())
                            .ToList();
            } catch (Exception e) {
                _logger.Error($"FsoDiagnoseEventProvider: Error retrieving fault messages: {e}");
                return new List<Core.Lib.BaseClass.FaultLogMessage>();
            }
        }
    }
}
