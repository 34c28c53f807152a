/*
 * Reads a drive's fault log and support log entries over OPC and turns each entry into a
 * FaultLogMessageACSX80. GetLogList creates a temporary OPC group and reads an entry count and a
 * logger version. It then reads index 0 through ResponseFaultLog with CreateFaultLogMessage, and
 * indexes 1 and up with acknowledgement through CreateFaultSupportMessage, deleting the group when
 * done. ResponseFaultLog builds one item path per object for an index, reads them all in one call,
 * and hands the value array to the factory delegate. The file also holds a write-then-read rights
 * check whose result is kept in Q5RMDHOR3Wo, and a helper that registers polled data items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using OpcRcw.Da;

using Core.Lib.BaseClass;
using Core.Lib.Interface;

using System.Runtime.CompilerServices;
using Core.Modules.FaultLogger;
using System.Diagnostics;
using System.DirectoryServices.AccountManagement;

namespace Core.Modules.OpcServer.Wrapper
{
    public partial class OpcDriveACSX80 : OpcDrive
    {
        // Whether the rights check of the NA authentication succeeded; null until it ran.
        private bool? Q5RMDHOR3Wo;

        #region Fault log reading

        [MethodImpl(MethodImplOptions.NoInlining)]
        private FaultLogMessageACSX80 CreateFaultLogMessage(Object[] objectArray)
        {
            // A null at index 2 means there is no entry: returning null makes ResponseFaultLog
            // skip it while still reporting success.
            if (objectArray[2] == null)
                return null;

            // Integer division by 256 keeps only the high byte, e.g. 4660 (0x1234) becomes 18
            // (0x12).
            var resetWord = (UInt16)(Convert.ToUInt16(objectArray[10]) / 256);
            var auxiliaryWord = (UInt16)(Convert.ToUInt16(objectArray[11]) / 256);
            var eventWord = (UInt16)(Convert.ToUInt16(objectArray[12]) / 256);
            // Going through Int64 and then an unchecked cast wraps negative values, e.g. -1
            // becomes 4294967295.
            var loggerVersion = (UInt32)Convert.ToInt64(objectArray[0]);
            // Convert.ToUInt16 throws on values outside 0..65535, and the exception surfaces in
            // ResponseFaultLog's catch, which makes GetLogList stop reading.
            UInt32 faultWord = Convert.ToUInt16(objectArray[2]);
            var messageText = objectArray[3] as String;
            UInt32 eventCode = Convert.ToUInt16(objectArray[4]);
            var faultDate = objectArray[8] as String;

            var faultLogMessage = new FaultLogMessageACSX80();
            faultLogMessage.Drive = Name;
            faultLogMessage.Description = "n/a";

            // A null here makes StartsWith throw, which ResponseFaultLog catches and reports as a
            // failed read.
            var logType = (string)objectArray[9];

            // Prefixes are tested in order and the first match wins; a value matching none keeps
            // the "n/a" preset.
            if (logType.StartsWith(@"@MULT/LOGG/FAIL"))
            {
                faultLogMessage.Description = "Fault";
            }
            else if (logType.StartsWith(@"@MULT/LOGG/IDLE"))
            {
                faultLogMessage.Description = "n/a";
            }
            else if (logType.StartsWith(@"@MULT/LOGG/APRD"))
            {
                faultLogMessage.Description = "Reset";
            }
            else if (logType.StartsWith(@"@MULT/LOGG/RES"))
            {
                faultLogMessage.Description = "Reset";
            }

            // The suffix is added to whatever was chosen above, e.g. "Fault" becomes "Fault
            // (Task)".
            if (((string)objectArray[7]).Contains("Task") || ((string)objectArray[7]).Contains("Application"))
                faultLogMessage.Description = faultLogMessage.Description + " (Task)";

            // Only FormatException is caught here; any other conversion exception goes up to
            // ResponseFaultLog.
            try
            {
                var date = Convert.ToDateTime(faultDate);
                // The fixed pattern gives a sortable, 24-hour, culture-independent time string.
                faultLogMessage.Time = date.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (FormatException)
            {
                faultLogMessage.Time = String.Empty;
            }

            faultLogMessage.Extra = loggerVersion.ToString();
            faultLogMessage.Code = faultWord.ToString();

            // A zero value leaves Status empty instead of formatting it.
            if (loggerVersion != 0)
                faultLogMessage.Status = ASCX80DisplayConverter.FormatToString(loggerVersion, resetWord, false, 8);
            else
                faultLogMessage.Status = string.Empty;

            faultLogMessage.AuxCode = ASCX80DisplayConverter.FormatToString(eventCode, eventWord, false);
            faultLogMessage.Fault = ASCX80DisplayConverter.FormatToString(faultWord, auxiliaryWord, false);
            faultLogMessage.Text = messageText;
            // This message type never carries a file reference; only support entries can set one.
            faultLogMessage.FileRef = null;

            return faultLogMessage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private FaultLogMessageACSX80 CreateFaultSupportMessage(Object[] objectArray, UInt32 loggerVersion)
        {
            // A null sequence value at index 3 means an empty slot, so no message is produced.
            if (objectArray[3] == null)
                return null;

            UInt32 sequenceNumber = Convert.ToUInt16(objectArray[3]);
            var description = objectArray[4] as String;
            // The as-cast yields null when the value is not a string array; the check further down
            // then returns the message without reference info.
            var reference = objectArray[7] as String[];

            var faultLogMessage = new FaultLogMessageACSX80();
            faultLogMessage.Drive = Name;
            faultLogMessage.Description = "Fault";

            // A missing or non-string value at index 10 throws inside the try and is only logged,
            // so Description stays "Fault".
            try
            {
                if (((string)objectArray[10]).Contains("Task"))
                    faultLogMessage.Description = "Task start";
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("Exception: {0}", ex));
            }

            var faultDate = objectArray[11] as String;

            try
            {
                var date = Convert.ToDateTime(faultDate);
                faultLogMessage.Time = date.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (FormatException)
            {
                faultLogMessage.Time = String.Empty;
            }

            // The null-conditional keeps Extra null when index 1 is null; Convert.ToInt64 below
            // turns null into 0, which leaves Status empty.
            faultLogMessage.Extra = objectArray[1]?.ToString();
            faultLogMessage.Code = sequenceNumber.ToString();

            var resetValue = (UInt32)Convert.ToInt64(objectArray[1]);
            var resetWord = Convert.ToUInt16(objectArray[12]);

            if (resetValue != 0)
            {
                // Keeps the high byte, e.g. 773 (0x0305) divided by 256 gives 3.
                var resetCount = (UInt16)(resetWord / 256);
                faultLogMessage.Status = ASCX80DisplayConverter.FormatToString(resetValue, resetCount, false, 8);
            }
            else
            {
                faultLogMessage.Status = string.Empty;
            }

            UInt32 faultWord = Convert.ToUInt16(objectArray[5]);
            var eventWord = Convert.ToUInt16(objectArray[14]);
            // Compound division on a UInt16 keeps the type, so the high byte is kept without an
            // explicit cast.
            eventWord /= 256;
            faultLogMessage.AuxCode = ASCX80DisplayConverter.FormatToString(faultWord, eventWord, false);

            var auxilliaryWord = Convert.ToUInt16(objectArray[13]);
            auxilliaryWord /= 256;
            // Fault pairs the sequence number with the auxiliary high byte, while AuxCode above
            // pairs the index 5 value with the event high byte.
            faultLogMessage.Fault = ASCX80DisplayConverter.FormatToString(sequenceNumber, auxilliaryWord, false);
            faultLogMessage.Text = description;

            // This early return leaves AuxCodeInfo unset and FileRef at its initial value.
            if (reference == null || reference.Length == 0)
                return faultLogMessage;

            faultLogMessage.FileRef = null;

            var sb = new StringBuilder();

            // Each reference either supplies the file reference or is appended with a "; "
            // separator that is also left after the last entry, e.g. {"A","B"} gives "A; B; ". A
            // later marker entry overwrites an earlier file reference.
            foreach (var t in reference)
            {
                if (t.StartsWith(@"UnusedEntry"))
                {
                    try
                    {
                        // File references are only read for logger versions above 2; lower
                        // versions always get null.
                        if (loggerVersion > 2)
                        {
                            const int startIndex = 11;
                            // "UnusedEntry" is 11 characters and the number is read from index 11,
                            // so the ID is the text after the marker word up to the first
                            // colon. A missing colon gives a negative length and throws, which the
                            // catch turns into no file reference.
                            faultLogMessage.FileRef = Convert.ToUInt32(t.Substring(startIndex, t.IndexOf(':') - startIndex));

                            // An ID of 0 counts as no file reference.
                            if (faultLogMessage.FileRef == 0)
                                faultLogMessage.FileRef = null;
                        }
                        else
                        {
                            faultLogMessage.FileRef = null;
                        }
                    }
                    catch
                    {
                        faultLogMessage.FileRef = null;
                    }
                }
                else
                {
                    sb.Append(t).Append("; ");
                }
            }

            faultLogMessage.AuxCodeInfo = sb.ToString();

            return faultLogMessage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string FormatReferences(string[] references)
        {
            var result = string.Empty;

            // Each entry must contain a colon: without one, IndexOf gives -1 and Substring(0, -1)
            // throws ArgumentOutOfRangeException, which is not caught here.
            for (var i = 0; i < references.Length; i++)
            {
                var reference = references[i];
                var indexOfColon = reference.IndexOf(':');
                var referenceText = reference.Substring(indexOfColon + 1);
                // For "Event 42: Overheat" the text is " Overheat" (leading space kept) and the
                // split gives {"Event","42"}, so the result is " Overheat (42)".
                var eventNumberSubstring = reference.Substring(0, indexOfColon).Split(' ');

                if (eventNumberSubstring.Length > 1)
                {
                    try
                    {
                        // A non-numeric second word throws FormatException, which is swallowed so
                        // the text stays without a number.
                        var eventNumber = Convert.ToUInt32(eventNumberSubstring[1]);
                        referenceText = referenceText + string.Format(" ({0})", eventNumber);
                    }
                    catch (FormatException)
                    {
                    }
                }

                // Entries are separated by a newline, none is added after the last one, and an
                // empty array yields an empty string.
                if (i > 0)
                    result = result + Environment.NewLine;

                result = result + referenceText;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<FaultLogMessage> GetLogList()
        {
            var faultLogList = new List<FaultLogMessage>();

            var groupName = @"FaultLogGroup";

            // The server group number returned here is needed in the finally block to delete the
            // group again.
            OpcRcw.Da.IOPCItemMgt groupIOPCItemMgt = this.groupMgr.CreateGroup(groupName, false, 0, out var _serverGroupNum);

            // If no group can be created, nothing is read and an empty list is returned.
            if (groupIOPCItemMgt == null)
            {
                Logger.Error(@"Create OPC Group failed");
                return faultLogList;
            }

            try
            {
                // read some variables from TAP
                var objects = new string[]
                    {
                        "",     // 0: Unused
                        ".././A/Fault-Logger/Version",
                        ".././A/Sup-Logger/Activated",
                        ".././A/Sup-Logger/NumberOfEntries",
                        ".././A/Sup-Logger/Entry1:EventData",
                        ".././A/Sup-Logger/Entry1:AcknowledgementState",
                        ".././A/Sup-Logger/Entry1:SequenceNumber",
                        ".././A/Sup-Logger/Entry1:EventDataSize",
                        ".././A/Sup-Logger/Entry1:EventReference",
                        ".././A/Sup-Logger/Entry1:EventDate",
                        ".././V/Fault-Logger/Version",
                        ".././V/Fault-Logger/Description",
                        ".././V/Fault-Logger/Index",
                        ".././V/Fault-Logger/Identification",
                        ".././V/Fault-Logger/File_referenceOrder"
                    };

                // 30 is the entry count used when the count cannot be read or converted.
                var nFaultLogMessages = 30;
                var strAppName = string.Format(@"{0}/{1}", Channel, DriveNode);

                // preset version
                UInt32 loggerVersion = 0;

                var nameStrAppNameVersionStr = string.Format(@"{0}/{1}/FLGVersion", Channel, DriveNode);

                var objectValue1str = server.ReadValue(strAppName);

                if (objectValue1str != null)
                {
                    try
                    {
                        // A count of 12, for example, reads index 0 and then indexes 1 through 11.
                        nFaultLogMessages = Convert.ToUInt16(objectValue1str);
                    }
                    catch(Exception e)
                    {
                        Logger.Warn($@"Convert to UInt16 fault! :{e}");
                        nFaultLogMessages = 30;
                    }
                }

                objectValue1str = server.ReadValue(nameStrAppNameVersionStr);

                if (objectValue1str != null)
                {
                    try
                    {
                        // If this conversion fails, loggerVersion stays 0 and the count is reset
                        // to 30.
                        loggerVersion = Convert.ToUInt32(objectValue1str);
                    }
                    catch (Exception e)
                    {
                        Logger.Warn($@"Convert to UInt16 fault! :{e}");
                        nFaultLogMessages = 30;
                    }
                }

                // Index 0 is read without acknowledgement and mapped as a fault log entry; if it
                // fails, the empty list is returned.
                if (false == ResponseFaultLog(groupIOPCItemMgt, @"Program", objects, 0, false, faultLogList, faultLogMessage => CreateFaultLogMessage(faultLogMessage)))
                {
                    Logger.Warn(@"1st ResponseFaultLog() failed!");
                    return faultLogList;
                }

                // Starts at 1 because index 0 was handled above; cancellation or disconnection
                // stops the loop early and keeps the entries read so far.
                for (var i = 1; i < nFaultLogMessages; i++)
                {
                    if (isReadLogCanceled || !IsConnected)
                    {
                        Logger.Debug("endTaskReceived or IsDisconnect");
                        break;
                    }

                    // Support entries are read with acknowledgement, and the first failed read
                    // ends the whole read with the partial list.
                    if (false == ResponseFaultLog(groupIOPCItemMgt, @"Program", objects, i, true, faultLogList, supportFaultLogMessage => CreateFaultSupportMessage(supportFaultLogMessage, loggerVersion)))
                    {
                        Logger.Warn($@"{i}. ResponseFaultLog() failed!");
                        return faultLogList;
                    }
                }
            }
            catch (Exception e)
            {
                // Any other exception is only logged, and the list is returned as filled up to
                // that point.
                Logger.Error($@"Convert to UInt16 fault! :{e}");
            }
            finally
            {
                // Runs on every exit path, including the early returns, so the temporary group
                // never stays on the server.
                if (groupIOPCItemMgt != null)
                {
                    this.groupMgr.DeleteGroup(_serverGroupNum);
                }
            }

            return faultLogList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ResponseFaultLog(IOPCItemMgt groupIOPCItemMgt,
                               string program,
                               string[] objects,
                               int index,
                               bool doAck,
                               IList<FaultLogMessage> faultLogList,
            Func<object[], FaultLogMessageACSX80> createLogMessageAction)
        {
            try
            {
                // With Channel "C1", DriveNode "D1", program "Program" and index 3, the object
                // ".././A/Fault-Logger/Version" becomes
                // "C1/D1/Program/3/.././A/Fault-Logger/Version".
                var referenceOpcObjects = new string[objects.Length];

                for (var i = 0; i < objects.Length; i++)
                {
                    referenceOpcObjects[i] = $@"{Channel}/{DriveNode}/{program}/{index}/{objects[i]}";
                }

                // All items for one index are read in a single call through the group's
                // synchronous IO interface, with the acknowledgement flag passed on unchanged.
                var objectsValues = this.serverOpc.ReadValues(groupIOPCItemMgt, groupIOPCItemMgt as OpcRcw.Da.IOPCSyncIO, referenceOpcObjects, doAck);

                // Returning false makes GetLogList stop reading.
                if (objectsValues == null)
                {
                    Logger.Warn("ResponseFaultLog listen objectsValues==null!");
                    return false;
                }

                // A null from the factory is not an error: nothing is added and true is still
                // returned.
                var faultLogMessage = createLogMessageAction(objectsValues);

                if (faultLogMessage != null)
                {
                    faultLogList.Add(faultLogMessage);
                }
            }
            catch (Exception e)
            {
                // something went wrong.
                Logger.Error(string.Format("ResponseFaultLog({0}) failed! : {1}", program, e));
                // Exceptions from the read or from the factory both count as failure, so
                // GetLogList stops.
                return false;
            }

            return true;
        }      
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void doNaAuthentication()
        {
            // Both writes sit outside the try, so only the read-back and its conversion are
            // guarded.
            var pVarData = 1;
            var expectedValue = 1;
            string text = GetDriveAddress() + @"/AP/F00/PR_MSW3N";

            server.WriteValue(text, pVarData);

            text = GetDriveAddress() + @"/SP/A/Rights_GC";

            server.WriteValue(text, expectedValue);

            try
            {
                // The flag becomes true only when the value read back from Rights_GC converts to
                // 1; a null, any other value or an exception all set it to false.
                var objectValue = server.ReadValue(text);

                if (objectValue == null)
                {
                    Q5RMDHOR3Wo = false;
                }
                else if (Convert.ToInt32(objectValue) == expectedValue)
                {
                    Q5RMDHOR3Wo = true;
                }
                else
                {
                    Q5RMDHOR3Wo = false;
                }
            }
            catch (System.Exception arg)
            {
                Logger.Error($@"doNA2Authentication fail!{arg}");
                Q5RMDHOR3Wo = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataItem CreateDataItem(string reference, string channelName)
        {
            // The item is bound to this wrapper's server, uses the channel name as its name and
            // the reference as its OPC address.
            DataItem dataItem = new DataItem();
            dataItem.Server = server;
            dataItem.Name = channelName;
            dataItem.OpcAddress = reference;

            DataItem pollItem = dataItem;

            // The item is registered for updating before it is returned, so the caller gets the
            // same instance that the server updates.
            server.StartUpdatingItem(pollItem);

            return pollItem;
        }
    }
}
