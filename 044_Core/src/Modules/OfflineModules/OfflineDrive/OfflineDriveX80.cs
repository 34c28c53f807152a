/*
 * Builds an offline drive from a package reference. The constructor first fills drive properties
 * (family, versions, channel address and address) from the package metadata. It then reads the
 * container descriptors and the parameter table to build a parameter source and the view-model
 * groups derived from it. If the descriptor read fails, the index lists are emptied; if the
 * parameter source cannot be built, the parameter groups are emptied, so the drive still exists
 * but shows no groups. Exceptions raised while reading the parameter table are logged and become a
 * null source rather than being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OfflineModules.OfflineDriveContainer;
using Core.Modules.OfflineModules.ParVeldadexXMLclasses;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    public partial class OfflineDriveX80 : IOpcDrive, IBaseDrive, IRadiusAuthenticatedDrive, IAuthenticatedDrive
    {
        /// <summary>
        /// View-model groups built by LoadOfflineParameterDescriptionGroups, one per matching
        /// language entry, later pruned of empty value-list entries and emptied when no parameter
        /// source could be built.
        /// </summary>
        readonly List<OfflineDriveParameterGroupViewModelX80> _parameterGroups;
        readonly List<DynamicSourceParameter> _hwOptionsX80SignalIndexes;
        readonly List<GrpIndex> _offlineDriveParameterDescriptionIndex;
        readonly List<GrpIndex> _offlineDriveParameterValueIndex;
        readonly List<BlockGrpIndex> _blockGroupList;
        readonly List<string> _monitoringSignalList;
        /// <summary>
        /// Language file entries scanned by LoadOfflineParameterDescriptionGroups; only entries in
        /// the "ParValue" category with a group of 1 or more produce parameter groups.
        /// </summary>
        readonly List<LanguageFileEntry> _indexedGroups;

        AuthenticationState _authenticationState = AuthenticationState.Uninitialized;

        private string name = string.Empty;

        AuthenticationEncryptionMethod? _authenticationEncryptionMethod;

        /// <summary>
        /// Starts at 0 in the constructor and can only be changed from inside this class.
        /// </summary>
        private uint _userMacroLimit;
        public uint UserMacroLimit
        {
            get { return _userMacroLimit; }
            private set { _userMacroLimit = value; }
        }
        public List<int> FixedMacroIndexes = new List<int>();
        readonly OfflineDriveItemRef _driveOfflineData;
        private IDriveParameterSource driveParameterSource;
        DriveProperties _driveProperties;
        readonly bool _hideSignals;
        private int _itemCount;
        private int _itemIndex;

        /// <summary>
        /// The order matters: Name must be set before FileRef, which copies it into the drive
        /// properties, and the descriptors must be read before the parameter source is built.
        /// </summary>
        public OfflineDriveX80(OfflineDriveItemRef driveOfflineData, string driveName, bool hideSignals = false)
        {
            #region Initialize Attarbutes

            this._parameterGroups = new List<OfflineDriveParameterGroupViewModelX80>();
            this._hwOptionsX80SignalIndexes = new List<DynamicSourceParameter>();
            this._offlineDriveParameterDescriptionIndex = new List<GrpIndex>();
            this._offlineDriveParameterValueIndex = new List<GrpIndex>();
            this._blockGroupList = new List<BlockGrpIndex>();
            this._monitoringSignalList = new List<string>();
            this._indexedGroups = new List<LanguageFileEntry>();

            #endregion

            // An empty or null name falls back to "OfflineDrive", so the drive properties never
            // get an empty name.
            if (String.IsNullOrEmpty(driveName))
            {
                this.Name = "OfflineDrive";
            }
            else
            {
                this.Name = driveName;
            }

            this.UserMacroLimit = 0;
            this._hideSignals = hideSignals;
            this._driveOfflineData = driveOfflineData;

            FileRef();

            if (ReadContainerDescriptors())
            {
                this.driveParameterSource = GetDriveOfflineParameterDescription();
                if (this.driveParameterSource != null)
                {
                    UpdateLanguageTexts();
                    ClearMonitoringSignalLists();
                }
                else
                {
                    // No source means no usable descriptions, so any groups gathered so far are
                    // dropped and the drive presents none.
                    this._parameterGroups.Clear();
                }
            }
            else
            {
                this._offlineDriveParameterValueIndex.Clear();
                this._offlineDriveParameterDescriptionIndex.Clear();
                this._blockGroupList.Clear();
                this._hwOptionsX80SignalIndexes.Clear();
                this._monitoringSignalList.Clear();
                this._indexedGroups.Clear();
            }
        }

        /// <summary>
        /// Derives the drive properties from the package's family, software and variant versions,
        /// which the null-conditional reads allow to be absent.
        /// </summary>
        private void FileRef()
        {
            _driveProperties = new DriveProperties
            {
                ProductFamily = Convert.ToString(_driveOfflineData.Family?.version),
                SystemSoftwareVersion = Convert.ToString(_driveOfflineData.Software?.version),
                LoadingPackageVersion = Convert.ToString(_driveOfflineData.Variant?.version)
            };
            _driveProperties.SourceType = DataSourceType.OfflineDrive;
            // The original file name is the package file, so two drives named alike stay distinct
            // when their files differ, and the package is what a save of the source goes back to.
            _driveProperties.OrginalFileName = _driveOfflineData.FileRef;
            _driveProperties.Name = Name;

            // Only non-"ACH" families get a channel address built from the software version; "ACH"
            // drives get an empty one.
            if (_driveProperties.ProductFamily != "ACH")
            {
                string port = "";
                if (_driveProperties.SystemSoftwareVersion != null && _driveProperties.SystemSoftwareVersion != string.Empty)
                {
                    // The address is the first four characters of the software version, then the
                    // major and minor numbers after the first 'v', then "0". For example "ABCD
                    // v2.15" gives "ABCD" + "2" + "15" + "0" = "ABCD2150".
                    port = _driveProperties.SystemSoftwareVersion.Substring(0, 4);
                    Int32 p1 = _driveProperties.SystemSoftwareVersion.IndexOf('v');
                    // A 'v' at position 0 or no 'v' at all leaves only the four-character prefix,
                    // and so does a version with fewer than two dot-separated parts.
                    if (p1 > 0)
                    {
                        string[] parts = _driveProperties.SystemSoftwareVersion.Substring(p1 + 1).Trim().Split('.');
                        if (parts.Length > 1)
                        {
                            port += parts[0];
                            port += parts[1];
                            port += "0";
                        }
                    }
                }
                _driveProperties.ChannelAddress = port;
            }
            else
            {
                _driveProperties.ChannelAddress = "";
            }

            // The address is read after the channel address has been set.
            _driveProperties.Address = GetDriveAddress();
        }

        /// <summary>
        /// Returns null when there is no package data, no file reference, or any exception while
        /// reading or loading the parameter table. Groups are built only when a source was loaded.
        /// </summary>
        private IDriveParameterSource GetDriveOfflineParameterDescription()
        {
            OfflineDriveParameterSourceX80 offlineDriveParameterSource = null;

            if (_driveOfflineData == null)
            {
                return offlineDriveParameterSource;
            }

            if (string.IsNullOrEmpty(_driveOfflineData.FileRef))
            {
                return offlineDriveParameterSource;
            }

            try
            {
                var parDescXML = ReadParameterTable(_driveOfflineData.FileRef);
                offlineDriveParameterSource = LoadOfflineParameterSources(parDescXML);
            }
            catch (Exception ex)
            {
                offlineDriveParameterSource = null;
                // The full exception, stack trace included, goes to the log, and the caller then
                // sees a null source.
                Logger.Instance.Error("driveParameterSource is null" + ":\n" + ex);
            }

            if (offlineDriveParameterSource != null)
            {
                LoadOfflineParameterDescriptionGroups(offlineDriveParameterSource);
            }

            return offlineDriveParameterSource;
        }

        /// <summary>
        /// Uses the same guards as GetDriveOfflineParameterDescription but returns browser views
        /// read fresh from the file on each call. Only the exception message is logged.
        /// </summary>
        private List<IDriveParameterGroup> GetDriveOfflineParameterDescriptions()
        {
            List<IDriveParameterGroup> offlineDriveParameterDescription = null;

            if (_driveOfflineData == null)
            {
                return offlineDriveParameterDescription;
            }

            if (string.IsNullOrEmpty(_driveOfflineData.FileRef))
            {
                return offlineDriveParameterDescription;
            }

            try
            {
                var parDescXML = ReadParameterTable(_driveOfflineData.FileRef);
                offlineDriveParameterDescription = GetAllOfflineParameterBrowserViews(parDescXML);
            }
            catch (Exception ex)
            {
                offlineDriveParameterDescription = null;
                Core.Lib.BaseClass.Logger.Instance.Error("driveParameterSource is null" + ":\n" + ex.Message);
            }

            return offlineDriveParameterDescription;
        }

        /// <summary>
        /// This does not clear the lists. It removes entries whose text is null or empty from the
        /// value lists of both the view-model groups and the source groups, and leaves lists that
        /// are null untouched.
        /// </summary>
        private void ClearMonitoringSignalLists()
        {
            if (this.driveParameterSource == null)
            {
                return;
            }

            foreach (var groupViewModel in this._parameterGroups)
            {
                // The foreach casts each dynamic parameter, so every entry there must be an
                // OfflineDriveParameterViewModelX80.
                foreach (OfflineDriveParameterViewModelX80 parameterViewModelX80 in groupViewModel.DynamicParameters)
                {
                    // The value list is built from the parameter's value names first, so the
                    // pruning below works on them.
                    parameterViewModelX80.setParameterList(parameterViewModelX80.Parameter.ValueNames);

                    if (parameterViewModelX80.ValueList == null)
                    {
                        continue;
                    }

                    if (parameterViewModelX80.ValueList.Count >= 1)
                    {
                        // The loop runs from the end so that RemoveAt does not shift entries that
                        // have not been checked yet.
                        for (int i = parameterViewModelX80.ValueList.Count - 1; i >= 0; i--)
                        {
                            if (String.IsNullOrEmpty(parameterViewModelX80.ValueList[i].ToString()))
                            {
                                parameterViewModelX80.ValueList.RemoveAt(i);
                            }
                        }
                    }
                }
            }

            foreach (var groupDescription in this.driveParameterSource.GroupList)
            {
                foreach (var parameterViewModel in groupDescription.ParameterList)
                {
                    if (parameterViewModel.ValueList == null)
                    {
                        continue;
                    }

                    if (parameterViewModel.ValueList.Count < 1)
                    {
                        continue;
                    }

                    for (int i = parameterViewModel.ValueList.Count - 1; i >= 0; i--)
                    {
                        if (String.IsNullOrEmpty(parameterViewModel.ValueList[i].ToString()))
                        {
                            parameterViewModel.ValueList.RemoveAt(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each qualifying language entry, builds a group from the first source group whose
        /// index matches the entry's group. Two entries naming the same group therefore give two
        /// groups. Returns false on any exception, but groups added before it stay in
        /// _parameterGroups.
        /// </summary>
        private bool LoadOfflineParameterDescriptionGroups(IDriveParameterSource driveParameterSource)
        {
            OfflineDriveParameterViewModelX80 dpvm;
            bool bRetVal = false;

            try
            {
                foreach (var v in this._indexedGroups)
                {
                    // Category matching is ordinal and case-sensitive.
                    if (String.Equals(v.Category, "ParValue") && v.ModuleParameter.Group >= 1)
                    {
                        var par = driveParameterSource.GroupList.FirstOrDefault(groupDescription => groupDescription.Index == v.ModuleParameter.Group);

                        if (par != null)
                        {
                            var val = new OfflineDriveParameterGroupViewModelX80 { Group = v.ModuleParameter.Group };
                            double temp;
                            // A value that does not parse as a number leaves UniqueInstance null rather
                            // than zero.
                            if (double.TryParse(v.ModuleValue, out temp))
                            {
                                val.UniqueInstance = temp;
                            }
                            else
                            {
                                val.UniqueInstance = null;
                            }

                            if (!String.IsNullOrEmpty(v.VariantRange))
                            {
                                // A script identifier is attached only when the entry carries a
                                // variant range, and it pairs that range with the entry's link
                                // address.
                                val.ScriptIdentifier = new BlockGroupRef { Index = v.LinkAddress, Store = v.VariantRange };
                            }

                            foreach (var el in par.ParameterList)
                            {
                                // The parameter the entry itself refers to, with the same group
                                // and index, is left out of the group's dynamic parameters.
                                if (v.ModuleParameter.Group == el.Group)
                                {
                                    if (v.ModuleParameter.Index == el.Index)
                                    {
                                        continue;
                                    }
                                }

                                // A copy of the description with value names cleared, the unit
                                // forced to "%", the type to decimal, and the lock flag reset.
                                DriveParameter driveParameter = new DriveParameter((IDriveParameter)el.Parameter);
                                driveParameter.Unit = "";
                                driveParameter.Unit = "%";
                                List<ValueListItem> valueNames = driveParameter.ValueNames;
                                if (valueNames != null)
                                {
                                    valueNames.Clear();
                                }
                                driveParameter.IsLocked = false;
                                driveParameter.Type = DriveParameterType.Decimal;
                                dpvm = new OfflineDriveParameterViewModelX80(driveParameter);

                                // The current value is copied only from X80 view models; other
                                // parameter kinds keep the new view model's default value.
                                if (el is OfflineDriveParameterViewModelX80)
                                {
                                    dpvm.Value = ((OfflineDriveParameterViewModelX80)el).Value;
                                }

                                val.DynamicParameters.Add(dpvm);
                            }

                            _parameterGroups.Add(val);
                        }
                    }
                }

                bRetVal = true;
            }
            catch (Exception e)
            {
                Core.Lib.BaseClass.Logger.Instance.Error("LoadOfflineParameterDescriptionGroups()\n" + e);
                return false;
            }

            return bRetVal;
        }
    }
}
