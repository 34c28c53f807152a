/*
 * Wraps one drive's installed-base data (the drive, its service-event history, its components and
 * an optional firmware update report) in an object that can be cloned and disposed. Callers build
 * instances through the nested Factory, which returns the shared Empty instance when no drive or
 * serial number is given. The shared Empty and Canceled instances are recognised by reference in
 * Clone, IsEmpty and Dispose, so they are never copied or cleared. After Dispose, the object
 * counts as empty.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.Drives.DriveBase;
using DRAVEVIO.Drives.DriveBase.DataContracts.Component;
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;
using Core.Fb14Reporting.Model;

namespace Core.Modules.DrivesInstalledBase.Models
{
   /// <summary>
   /// Plain property bag of string fields with no behaviour of its own.
   /// </summary>
   public class DIBNewAPIStructure
    {
        public string ReportingDate { get; set; }
        public string SerialNumber { get; set; }
        public string SourceSystemGuid { get; set; }
        public string Type { get; set; }
        public string User { get; set; }
        public string Version { get; set; }
    }
    public partial class DIBDriveStructure : IDisposable,ICloneable
    {
        /// <summary>
        /// Both sentinels go through the private constructor, so each has a null Drive and empty
        /// lists; they differ only by reference identity.
        /// </summary>
        public static DIBDriveStructure Canceled { get; } = new DIBDriveStructure(null, null, null);
        public static DIBDriveStructure Empty { get; } = new DIBDriveStructure(null, null, null);
        /// <summary>
        /// Once set, IsEmpty reports true and further Dispose calls return at once.
        /// </summary>
        private bool _disposed;
        private List<Component> _components;
        private Drive _drive;
        private List<DriveComposerServiceEvent> _driveHistory;
        private FirmwareUpdateReport _firmwareUpdateReport;
        private bool _isFirmwareUpdate;

        public List<Component> Components
        {
            get => _components;
            set => _components = value;
        }

        public Drive Drive
        {
            get => _drive;
            set => _drive = value;
        }

        public List<DriveComposerServiceEvent> DriveHistory
        {
            get => _driveHistory;
            set => _driveHistory = value;
        }

        public FirmwareUpdateReport FirmwareUpdate
        {
            get => _firmwareUpdateReport;
            set => _firmwareUpdateReport = value;
        }

        public bool IsFirmwareUpdate
        {
            get => _isFirmwareUpdate;
            set => _isFirmwareUpdate = value;
        }

        public static class Factory
        {
            /// <summary>
            /// A null drive gives the shared Empty instance, not a new object. The lists passed in
            /// are stored as they are, not copied, so a later Dispose clears the caller's lists
            /// too.
            /// </summary>
            public static DIBDriveStructure Create(Drive drive, List<DriveComposerServiceEvent> driveHistory, List<Component> components)
            {
                if(drive == null)
                    return Empty;
                return new DIBDriveStructure(drive, driveHistory, components);
            }

            /// <summary>
            /// A null or empty serial gives Empty; otherwise a new Drive carrying only the serial
            /// number is paired with the report through the two-argument constructor.
            /// </summary>
            public static DIBDriveStructure Create(string driveSerialNumber, FirmwareUpdateReport firmwareUpdateReport)
            {
                if(string.IsNullOrEmpty(driveSerialNumber))
                    return Empty;
                var drive = new Drive();
                drive.SerialNumber = driveSerialNumber;
               return new DIBDriveStructure(drive, firmwareUpdateReport);
            }

            public static DIBDriveStructure Create(string driveSerialNumber)
            {
                if(string.IsNullOrEmpty(driveSerialNumber))
                    return Empty;
                var drive = new Drive();
                drive.SerialNumber = driveSerialNumber;
               return new DIBDriveStructure(drive, null, null);
            }
        }

        /// <summary>
        /// Unlike the factory paths, this leaves Drive and both lists null.
        /// </summary>
        public DIBDriveStructure()
        {
        }

        private DIBDriveStructure(Drive drive, List<DriveComposerServiceEvent> driveHistory, List<Component> components)
        {
            Drive = drive;
            // The null-coalescing here means factory-built instances never hold null lists.
            DriveHistory = driveHistory ?? new List<DriveComposerServiceEvent>();
            Components = components ?? new List<Component>();
        }

        /// <summary>
        /// True for null, the Empty sentinel or a disposed instance; Canceled and the unbound
        /// instances from the public constructor count as non-empty.
        /// </summary>
        public static bool IsNullOrEmpty(DIBDriveStructure structure)
        {
            if (structure == null)
                return true;
            if (structure.IsEmpty())
                return true;
            return false;
        }

        public object Clone()
        {
            // Sentinels are returned as they are so that reference checks still match on the copy.
            if (ReferenceEquals(this,Empty))
                return Empty;
            if (ReferenceEquals(this,Canceled))
                return Canceled;
            // With a report present, the clone shares the same Drive and report objects and takes
            // the two-argument constructor path.
            if(FirmwareUpdate != null)
                return new DIBDriveStructure(Drive, FirmwareUpdate);
                
            // The lists are new, but they hold the same element references, and Drive is shared.
            // Adding to the clone's lists leaves the original's unchanged.
            return new DIBDriveStructure(Drive, DriveHistory == null ? new List<DriveComposerServiceEvent>() :new List<DriveComposerServiceEvent>(DriveHistory),Components == null ? new List<Component>() : new List<Component>(Components));
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public bool IsEmpty()
        {
            if (ReferenceEquals(this, Empty))
                return true;
            if (_disposed)
                return true;
            return false;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Skipping the sentinels keeps the shared static instances intact for every other
            // user.
            if (_disposed || ReferenceEquals(this, Empty) || ReferenceEquals(this, Canceled))
                return;
            if (disposing)
            {
                if (Drive != null)
                    Drive = null;
                if (Components != null)
                {
                    // Clear empties the list object itself, so any other holder of the same list
                    // reference sees it emptied as well.
                    Components.Clear();
                    Components = null;
                }
                if (DriveHistory != null)
                {
                    DriveHistory.Clear();
                    DriveHistory = null;
                }
                if (FirmwareUpdate != null)
                    FirmwareUpdate = null;
            }
           // This is set even when disposing is false, so IsEmpty turns true in either case.
           _disposed = true;
        }
    }
}
