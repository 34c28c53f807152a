/*
 * Holds an in-memory copy of a drive's parameter groups, parameter values, drive properties, drive
 * type and a format version string. The default constructor creates an empty content marked as
 * file-sourced. The other constructor fills it by walking the groups of a live parameter source.
 * It loads each group's parameters and copies them into one flat list, while the group names and
 * indexes go into a separate list. Clean and Dispose empty both lists but keep the same list
 * instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Common
{
    /// <summary>
    /// Drive family of the content; numeric values are fixed so the enum keeps the same integer
    /// values when stored.
    /// </summary>
    [Serializable]
    public class ParameterFileContent : IDisposable
    {
        public enum DriveTypeEnum
        {
            ACS800 = 0,
            ACSX80 = 1
        }

        #region Fields

        private bool disposed;
        private OfflineDriveInfo offlineDriveData;
        private DriveProperties driveProperties;
        private DriveTypeEnum driveType;
        /// <summary>
        /// Readonly so Clean can only empty the list, never replace it; callers holding the list
        /// see it emptied.
        /// </summary>
        private readonly List<GroupData> groupList;
        private readonly List<DriveParameter> parameterList;
        private string version;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Version stays null and DriveType stays ACS800 (value 0) until set; only the source type
        /// of the new properties is set here.
        /// </summary>
        public ParameterFileContent()
        {
            this.groupList = new List<GroupData>();
            this.parameterList = new List<DriveParameter>();
            this.DriveProperties = new DriveProperties
            {
                SourceType = DataSourceType.File
            };
        }

        public ParameterFileContent(IDriveParameterSource parameterSource, BackgroundWorker worker, bool isPartialBackup = false)
        {
            this.groupList = new List<GroupData>();
            this.parameterList = new List<DriveParameter>();

            IEnumerable<IDriveParameterGroup> enumGroupList = parameterSource?.GroupList;
            // For a partial backup, groups whose ParameterList is empty at this point are skipped
            // entirely and get no GroupData entry.
            if (isPartialBackup == true)
            {
                enumGroupList = enumGroupList?.Where(p => p.ParameterList.Count > 0);
            }

            foreach (IDriveParameterGroup current in enumGroupList)
            {
                var groupData = new GroupData
                {
                    Name = current.Name,
                    Index = current.Index
                };
                // The group is recorded before the cancellation check, so on cancel the last
                // GroupData has none of its parameters in ParameterList.
                this.GroupList.Add(groupData);

                // Parameters must be loaded before ParameterList is read below.
                current.LoadParameters(true);
                if (worker != null && worker.IsBusy && worker.CancellationPending)
                {
                    break;
                }

                foreach (var dp in current.ParameterList)
                {
                    // Each source parameter is wrapped in a new DriveParameter, so the flat list
                    // does not hold the source's own parameter objects.
                    this.ParameterList.Add(new DriveParameter(dp.Parameter));
                }
            }
            this.Version = "2.0.0";

            // The source's properties must be a DriveProperties instance or the cast throws.
            this.DriveProperties = (DriveProperties)parameterSource.DriveProperties;
            // Exact, case-sensitive match: any other Kind, null included, gives ACSX80.
            if (this.DriveProperties.Kind == "ACS800")
            {
                this.DriveType = DriveTypeEnum.ACS800;
            }
            else
            {
                this.DriveType = DriveTypeEnum.ACSX80;
            }
        }

        #endregion Constructors

        #region Properties

        public DriveProperties DriveProperties
        {
            get
            {
                return this.driveProperties;
            }
            set
            {
                this.driveProperties = value;
            }
        }

        public DriveTypeEnum DriveType
        {
            get
            {
                return this.driveType;
            }
            set
            {
                this.driveType = value;
            }
        }

        #endregion Properties

        public List<GroupData> GroupList
        {
            get
            {
                return this.groupList;
            }
        }

        public OfflineDriveInfo OfflineDriveData
        {
            get
            {
                return this.offlineDriveData;
            }
            set
            {
                this.offlineDriveData = value;
            }
        }

        public List<DriveParameter> ParameterList
        {
            get
            {
                return this.parameterList;
            }
        }

        public string Version
        {
            get
            {
                return this.version;
            }
            set
            {
                this.version = value;
            }
        }

        /// <summary>
        /// Empties the lists but leaves DriveProperties, Version and OfflineDriveData as they are.
        /// </summary>
        public void Clean()
        {
            this.ParameterList.Clear();
            this.GroupList.Clear();
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        public void SetVersion()
        {
            this.Version = "2.0.0";
        }

        /// <summary>
        /// The disposed flag makes repeat calls do nothing; with disposing false only the flag is
        /// set and the lists keep their data.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Release our managed resources
                    this.Clean();
                }

                // Indicate that the instance has been disposed.
                this.disposed = true;
            }
        }

        public class GroupData
        {
            #region Properties

            public int Index { get; set; }

            public string Name { get; set; }

            #endregion Properties

            /// <summary>
            /// Name starts empty rather than null; Index defaults to 0.
            /// </summary>
            public GroupData()
            {
                this.Name = string.Empty;
            }
        }
    }
}
