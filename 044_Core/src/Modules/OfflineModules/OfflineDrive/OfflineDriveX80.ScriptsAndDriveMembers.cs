/*
 * Runs the handling attached to dynamic source parameters, reads backup data from the drive's
 * offline zip file and finds dynamic parameter sets for an offline X80 drive. RunScriptLine sends
 * a handling entry either to RunScript, which hands the line to NoteroScripting over
 * driveParameterSource, or to RunProperty, which checks a group.index list, and then notifies
 * DriveItemChanged subscribers. Both backup methods take the first zip entry whose name contains
 * the product family and extract it into memory. The parameter-set lookups share _parameterGroups,
 * and CheckParameterSystemChange wraps a value read between not-valid and changed connection
 * events. The remaining members expose drive identity and fixed answers for the drive interfaces.
 */
using Core.Backup;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Exceptions;
using Core.Lib.Interface;
using Core.Modules.OfflineModules.OfflineDriveContainer;
using Core.Utils;
using Core.Utils.Scripting;
using Ionic.Zip;
using Unity;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    public partial class OfflineDriveX80 : IOpcDrive, IBaseDrive, IRadiusAuthenticatedDrive, IAuthenticatedDrive
    {
        #region Private Functions
        /// <summary>
        /// Dispatches on the handling kind of the container. First returns true without doing
        /// anything, and an unknown kind is only logged and also returns true, so false can come
        /// only from RunScript or RunProperty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RunScriptLine(DynamicSourceParameter dynamicContainer)
        {
            bool returnValue = true;
            var script = dynamicContainer.Handling;

            switch (script.Type)
            {
                case HandlingKind.First:
                    break;

                case HandlingKind.Second:
                    returnValue = RunScript(script.Line);
                    break;
                case HandlingKind.Third:
                    returnValue = RunProperty(script.Line);
                    break;
                default:
                    Logger.Instance.Debug(string.Format(TextConstantX80.SystemChangeExceptionProcessModelScript, script.Type));
                    break;
            }

            // Subscribers are notified after every dispatch, successful or not, with a null sender
            // and null event arguments.
            driveItemChangedHandlers?.Invoke(null, null);
            return returnValue;
        }

        /// <summary>
        /// Checks a line of the form "description:group.index;group.index" and writes no value.
        /// Example "Speed:3.5;3.6": the ':' split gives two parts, the ';' split gives "3.5" and
        /// "3.6", and each parses to group 3 with index 5 or 6. It returns true only when every
        /// entry names an existing group holding an OfflineDriveParameterViewModelX80 at that
        /// index, and false at the first entry that fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RunProperty(string scriptLine)
        {
            string[] parameterAssignment = scriptLine.Split(':');

            // "a:b:c" gives three parts and a line without ':' gives one, so both are rejected.
            if (parameterAssignment.Length != 2)
            {
                return false;
            }

            string parameterDescription = parameterAssignment[0];

            string[] parameterParts;

            // Empty text after ':' yields a single empty entry, which then fails the two-part '.'
            // check.
            string[] parameters = parameterAssignment[1].Split(';');

            for (int parameterIndex = 0; parameterIndex < parameters.Length; parameterIndex++)
            {
                parameterParts = parameters[parameterIndex].Split('.');

                if (parameterParts.Length != 2)
                {
                    return false;
                }

                int group;
                int index;

                if (!int.TryParse(parameterParts[0], out group))
                {
                    return false;
                }

                if (!int.TryParse(parameterParts[1], out index))
                {
                    return false;
                }

                // The group is matched on its Index, and the first matching group is used.
                IDriveParameterGroup par = driveParameterSource.GroupList.FirstOrDefault(item => item.Index == group);

                if (par == null)
                {
                    return false;
                }

                if (!(par.ParameterList.FirstOrDefault(item => item.Index == index) is OfflineDriveParameterViewModelX80))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A new NoteroScripting is built over the current driveParameterSource on each call. The
        /// error message is discarded, so the caller only sees the bool result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RunScript(string scriptLine)
        {
            NoteroScripting noteroScripting = new NoteroScripting(driveParameterSource);
            string errMsg = String.Empty;
            return noteroScripting.RunScript(scriptLine, out errMsg);
        }
        #endregion


        /// <summary>
        /// Opens _driveOfflineData.FileRef as a zip archive, extracts the matching entry into
        /// memory and passes the stream to an IBackupFileItemsReader resolved from the Unity
        /// container. Any exception is logged at debug level, and the method then returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BackupFileItem> GetBackupFileItems()
        {
            List<BackupFileItem> itemList = null;
            MemoryStream msSrc = null;

            try
            {
               IBackupFileItemsReader reader = InstanceContainer.UnityContainer.Resolve<IBackupFileItemsReader>();

                //Filling Backup List
                using (ZipFile zip1 = ZipFile.Read(_driveOfflineData.FileRef))
                {
                    //for env without case sentitive files by unziping
                    string fileName = string.Empty;

                    ZipEntry zipEntry=null;

                    foreach (var zipFile in zip1.Entries)
                    {
                        // This is a case-sensitive substring match. The first matching entry in
                        // archive order wins.
                        if (zipFile.FileName.Contains( this.Properties.ProductFamily))
                        {
                            zipEntry = zipFile;
                            break;
                        }
                    }
                    
                    

                    msSrc = new MemoryStream();
                    zipEntry.Extract(msSrc);

                    itemList = reader.ReadFromBinaryStream(msSrc);
                }

            }
            catch (Exception e)
            {
                Logger.Instance.Debug(TextConstantX80.OfflineDriveBackupException + e.Message);
            }
            finally
            {
                // The stream is closed even on success, so the reader has to finish with it inside
                // ReadFromBinaryStream.
                if (msSrc != null)
                {
                    msSrc.Close();
                }
            }

            return itemList;
        }

        /// <summary>
        /// Selects the entry the same way as GetBackupFileItems, but returns the extracted stream
        /// still open, so the caller owns it and must dispose it. On any exception the full
        /// exception text is logged as an error and null is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal MemoryStream GetBackupContainer()
        {
            MemoryStream resultMS;
            try
            {
                using (ZipFile zip1 = ZipFile.Read(_driveOfflineData.FileRef))
                {
                    string fileName = string.Empty;

                    ZipEntry zipEntry=null;

                    foreach (var zipFile in zip1.Entries)
                    {
                        if (zipFile.FileName.Contains(this.Properties.ProductFamily))
                        {
                            zipEntry = zipFile;
                            break;
                        }
                    }

                    resultMS = new MemoryStream();
                    zipEntry.Extract(resultMS);
                }

            }
            catch (Exception e)
            {
                Logger.Instance.Error(String.Format(TextConstantX80.OfflineDriveBackupException, e.ToString()));
                resultMS = null;
            }

            // Extracting leaves the position at the end of the data. Seeking back to 0 lets the
            // caller read from the first byte.
            if (resultMS != null) resultMS.Seek(0, SeekOrigin.Begin);
            return resultMS;
        }

        /// <summary>
        /// Returns true when any group whose Group equals group holds a dynamic parameter with that
        /// index. The break leaves only the inner loop, so later groups with the same number are
        /// still scanned, though the result cannot turn false again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IsParameterPartDynamicSet(int group, int index)
        {
            bool result = false;
            foreach (OfflineDriveParameterGroupViewModelX80 dynamicSet in _parameterGroups)
            {
                if (dynamicSet.Group == group)
                {
                    foreach (OfflineDriveParameterViewModelX80 dynamicParameter in dynamicSet.DynamicParameters)
                    {
                        if (dynamicParameter.Index == index)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Picks the first group in _parameterGroups with a matching Group and a UniqueInstance
        /// equal to value as a double. The conversion uses the invariant culture, so the string
        /// "2.5" becomes 2.5 under any locale. A non-numeric value throws out of this method
        /// because nothing here catches it. Returns the chosen group's DynamicParameters, or null
        /// when no group qualifies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<OfflineDriveParameterViewModelX80> GetParameterSet(int group, object value, bool fieldBus = false)
        {
            List<OfflineDriveParameterViewModelX80> result = null;
            double newValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            OfflineDriveParameterGroupViewModelX80 targetSet = null;
            foreach (OfflineDriveParameterGroupViewModelX80 set in _parameterGroups)
            {
                if (set.Group == group && set.UniqueInstance != null && set.UniqueInstance == newValue)
                {
                    // A group without a ScriptIdentifier is accepted at once. A group with one
                    // must also pass the value check below, or the loop moves on to the next
                    // group.
                    if (set.ScriptIdentifier == null)
                    {
                        //no script - so taken.
                        targetSet = set;
                        break;
                    }

                    {
                        // The identifying parameter is looked up in the source group whose Index
                        // equals the set's Group number.
                        IDriveParameterGroup par = driveParameterSource.GroupList.FirstOrDefault(itemClass => itemClass.Index == set.Group);

                        if (par != null)
                        {
                            ParameterViewModel pvm;
                            // The fieldBus flag chooses whether the script identifier's index is
                            // matched against the index with or without its instance number.
                            if (!fieldBus)
                            {
                                pvm = par.ParameterList.FirstOrDefault(itemClass => itemClass.Index == set.ScriptIdentifier.Index);
                            }
                            else
                            {
                                pvm = par.ParameterList.FirstOrDefault(itemClass => itemClass.Parameter.Index == set.ScriptIdentifier.Index);
                            }

                            // The set applies only when the parameter's current value, as text,
                            // equals the identifier's value according to checkValidValueParam.
                            if (pvm != null && checkValidValueParam(pvm.ValueAsObject.ToString(), set.ScriptIdentifier.Store))
                            {
                                targetSet = set;
                                break;
                            }
                        }
                    }
                }
            }

            if (targetSet != null)
            {
                result = targetSet.DynamicParameters;
            }

            return result;
        }

        /// <summary>
        /// Only the first group numbered grp is searched, so a parameter in a later group with the
        /// same number is not found here, unlike in IsParameterPartDynamicSet. Returns null when
        /// either the group or the index is absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterViewModel GetDynamicParameterViewModel(int grp, int index)
        {
            OfflineDriveParameterGroupViewModelX80 targetSet = _parameterGroups.FirstOrDefault(set => set.Group == grp);

            if (targetSet != null)
            {
                return targetSet.DynamicParameters.FirstOrDefault(parameter => parameter.Index == index);
            }

            return null;
        }

        /// <summary>
        /// Returns true when par's group and index match an address in _hwOptionsX80SignalIndexes,
        /// and only the first match is handled. Without a driveParameterSource it returns false
        /// without scanning.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CheckParameterSystemChange(IDriveParameter par, ref double? uniqueInstanceNumber)
        {
            bool result = false;
            if (driveParameterSource != null)
            {
                foreach (DynamicSourceParameter dynamicContainer in _hwOptionsX80SignalIndexes)
                {
                    if (dynamicContainer.Address.Group == par.Group &&
                        dynamicContainer.Address.Index == par.Index)
                    {
                        result = true;
                        // A parameters-not-valid event is raised before processing and a parameters-changed event after it.
                        // Listeners therefore see the change bracketed by this pair.
                        ConnectionChangedEventArgs args2 = new ConnectionChangedEventArgs(this.Name, this.Channel, this.DriveNode,  true, ConnectionEventType.ParametersNotValid);
                        this.driveParameterSource.RaiseConnectionEvent(args2);

                        // The value is read with a fresh local instance number rather than the
                        // caller's ref argument.
                        double? uniqueInstance = null;
                        GetParameterValue(par, ref uniqueInstance);

                        ConnectionChangedEventArgs args1 = new ConnectionChangedEventArgs(this.Name, this.Channel, this.DriveNode, true, ConnectionEventType.ParametersChanged);
 
                        this.driveParameterSource.RaiseConnectionEvent(args1);
                        break;
                    }
                }
            }

            return result;
        }

        #region IDrive

        /// <summary>
        /// Backed by the same field that GetParameterSource returns. The setter is private.
        /// </summary>
        public IDriveParameterSource ParameterSource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => driveParameterSource;
            [MethodImpl(MethodImplOptions.NoInlining)]private set => driveParameterSource = value;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDriveParameterSource GetParameterSource()
        {
            return driveParameterSource;
        }

        /// <summary>
        /// The setter discards its value, so what is returned changes only through
        /// _driveProperties.
        /// </summary>
        public DriveProperties Properties
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _driveProperties;
            [MethodImpl(MethodImplOptions.NoInlining)]private set
            {
            }
        }
        /// <summary>
        /// Always returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterDTO TestParameter(int group, int index)
        {
            return null;
        }

        /// <summary>
        /// Read through Properties. Assignments are ignored.
        /// </summary>
        public string ProductFamily
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (string) this.Properties.ProductFamily;
            [MethodImpl(MethodImplOptions.NoInlining)]private set
            {
            }
        }

        public string DriveModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (string) this.Properties.DriveModel;
            [MethodImpl(MethodImplOptions.NoInlining)]private set
            {
            }
        }

        /// <summary>
        /// Returns DriveModel, the same text as the DriveModel property.
        /// </summary>
        public string Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (string) this.Properties.DriveModel;
            [MethodImpl(MethodImplOptions.NoInlining)]private set
            {
            }
        }

        /// <summary>
        /// Stored in _itemCount and passed as the channel in the connection events raised by
        /// CheckParameterSystemChange.
        /// </summary>
        public int Channel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _itemCount;
            [MethodImpl(MethodImplOptions.NoInlining)]set => _itemCount = value;
        }

        /// <summary>
        /// Stored in _itemIndex and passed as the node in those same connection events.
        /// </summary>
        public int DriveNode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _itemIndex;
            [MethodImpl(MethodImplOptions.NoInlining)]set => _itemIndex = value;
        }

        /// <summary>
        /// Always returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetDriveAddress()
        {
            return null;
        }

        /// <summary>
        /// The property either retrieve whether drive is system locked or not
        /// There is no logic that has been put to obtain the system lock state for this drive.
        /// Specifically for offline drive, user does not need to unlock anything in order to access
        /// the backup file. Hence, the return will always be false
        /// </summary>
        public bool? IsParameterSystemLocked
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return new bool?(false);
            }
            // Assignments are ignored, so the getter keeps returning false.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        #endregion

        //the events for notifying data changed
        public event EventHandler<DriveItemChangedEventArgs> DriveItemChanged
        {
            // Subscriptions are kept in driveItemChangedHandlers, which RunScriptLine invokes
            // after each handling it runs.
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                driveItemChangedHandlers += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                driveItemChangedHandlers -= value;
            }
        }


    }
}
