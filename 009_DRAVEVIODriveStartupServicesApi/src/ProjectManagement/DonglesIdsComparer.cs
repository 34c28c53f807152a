/*
 * Decides whether a project's dongle ids match a device's. It rejects any empty device id first.
 * In single-drive mode it requires equal sets and logs both sorted lists on a mismatch. In
 * multi-drive mode it only checks the project count against configsDefined and looks for one
 * shared id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Services.Api.ProjectManagement
{
    public class DonglesIdsComparer
    {
        public static bool AreDongleIdsTheSame(
            ICollection<string> projectDongleIds,
            ICollection<string> deviceDongleIds,
            bool isMultiDrive,
            int configsDefined,
            IDSLoggerManager loggerManager)
        {
            // no empty dongle id is allowed
            if (deviceDongleIds.Any(string.IsNullOrEmpty))
            {
                return false;
            }

            if (!isMultiDrive)
            {
                // In both branches the project ids come first and the device ids second.
                return CompareDongleIds(projectDongleIds, deviceDongleIds, loggerManager);
            }

            return CompareDongleIdsInMdpMode(projectDongleIds, deviceDongleIds, configsDefined);
        }

        /// <summary>
        /// Equal counts plus an empty set difference. Except compares distinct values, so duplicate
        /// entries are not counted separately.
        /// </summary>
        public static bool AreDongleIdsTheSame(ICollection<string> selectedDongles, ICollection<string> configDongles)
        {
            var isSameCount = selectedDongles.Count() == configDongles.Count();
            if (isSameCount)
            {
                isSameCount = !selectedDongles.Except(configDongles).Any();
            }

            return isSameCount;
        }

        private static bool CompareDongleIdsInMdpMode(ICollection<string> selectedDongles, ICollection<string> configDongles, int configsDefined)
        {
            // A null project list, or one whose count differs from configsDefined, is never a
            // match.
            if (selectedDongles == null || selectedDongles.Count() != configsDefined)
            {
                return false;
            }

            var configDonglesList = configDongles.ToList();

            // One shared id is enough. For example, project {"A","B"} with device {"B","C"} and
            // configsDefined 2 returns true.
            var isMatch = selectedDongles.Any(configDonglesList.Contains);

            return isMatch;
        }

        private static bool CompareDongleIds(ICollection<string> projectDongleIds, 
            ICollection<string> deviceDongleIds, IDSLoggerManager loggerManager)
        {
            // With no project ids, an empty device list counts as a match, but any device id does
            // not.
            if (projectDongleIds == null && deviceDongleIds.Any())
            {
                return false;
            }

            if (projectDongleIds == null)
            {
                return true;
            }

            // Order is ignored. Device {"A","B"} against project {"B","A"} gives equal counts and
            // an intersection of 2, so it matches. Intersect drops duplicates, so a device list
            // with a repeated id fails the second test.
            if (deviceDongleIds.Count != projectDongleIds.Count || 
                deviceDongleIds.Intersect(projectDongleIds).Count() != deviceDongleIds.Count)
            {
                // Both lists are copied before sorting, so the callers' collections are left
                // unchanged while the log line is built.
                var deviceIds = deviceDongleIds.ToList();
                deviceIds.Sort();
                var deviceDongleIdsStr = $"Connection dongles: {String.Join(", ", deviceIds)}";
                var projectIds = projectDongleIds.ToList();
                projectIds.Sort();
                var projectDongleIdsStr = $"Project dongles: {String.Join(", ", projectIds)}";
                loggerManager.LogImportantInfo($"Dongle ids differ. {deviceDongleIdsStr}, {projectDongleIdsStr}");
                return false;
            }

            return true;
        }
    }
}
