/*
 * Extracts the files an offline X80 drive needs from its DMS zip into a temporary folder, has the
 * Garrotro wrapper parse them together with quick-password parameter values, and builds the
 * parameter browser groups from the drive's offline parameters. GetAllOfflineParameterBrowserViews
 * drives the flow: it reads the password values, calls SetFilesToLocalXML to pick, order and
 * extract files, and passes the extracted paths to the wrapper. It then uses the handle the
 * wrapper returns to name groups and create view models, and finally destroys the texts and
 * deletes the folder. File selection reads the fields _indexedGroups, _monitoringSignalList and
 * _driveOfflineData, while password values come from _hwOptionsX80SignalIndexes. A helper checks
 * that a numeric string lies in a "min-max" range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Mvvm;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser;
using Core.Modules.OfflineModules.ParVeldadexXMLclasses;
using Ionic.Zip;
using System.IO;
using GarrotroCommWrapper;
using System.Globalization;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    public partial class OfflineDriveX80 : IOpcDrive, IBaseDrive, IRadiusAuthenticatedDrive, IAuthenticatedDrive
    {
        /// <summary>
        /// Each guard below returns ret as false with an empty OutFiles, so callers get a non-null
        /// list. The wrapper parameter is only null-checked in this method, and SelectedLanguage is
        /// used as the extraction folder path, not as a language.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool SetFilesToLocalXML(ref GarrotroCommWrapper.GarrotroWrapper _garrotroWrapper, string SelectedLanguage, List<string> DefaultFiles, out List<string> OutFiles)
        {
            bool ret = false;
            OutFiles = new List<string>();

            if (_garrotroWrapper == null)
            {
                return ret;
            }

            if (string.IsNullOrEmpty(SelectedLanguage))
            {
                return ret;
            }

            if (_driveOfflineData == null)
            {
                return ret;
            }

            if (string.IsNullOrEmpty(_driveOfflineData.FileRef))
            {
                return ret;
            }

            List<string> RequiredFiles = new List<string>();

            // The LCID matched is always that of en-US, whatever SelectedLanguage holds; the loop
            // keeps a DRAVEVIO entry when ParseLinkAddress gives 0 or this LCID.
            int SelectedLanguageLCID = CultureInfo.GetCultureInfo("en-US").LCID;
            int compareValue = 0;

            foreach (LanguageFileEntry info in _indexedGroups)
            {
                if (info.Category == "DRAVEVIO")
                {
                    compareValue = ParseLinkAddress(info.Link);
                    if ((compareValue == 0) || compareValue == SelectedLanguageLCID)
                    {
                        RequiredFiles.Add(info.Link);
                    }
                }
            }

            // DefaultFiles are appended unfiltered after the indexed entries;
            // GetAllOfflineParameterBrowserViews passes an empty list.
            foreach (string filename in DefaultFiles)
            {
                RequiredFiles.Add(filename);
            }

            //Create List to all files from the req file and also selected language file
            string[] allFiles = new string[RequiredFiles.Count];
            // Each required file takes one slot, the first that it is copied to, even when its path
            // holds the folders of several status groups.
            bool[] copied = new bool[RequiredFiles.Count];
            string FilesName = string.Empty;
            int filescount = 0;

            // for every file in req file, separate out the language files within req files
            foreach (string s1 in _monitoringSignalList)
            {
                // The surrounding backslashes make this match a whole path segment: for group "A",
                // "x\A\f.xml" matches but "x\AB\f.xml" does not.
                FilesName = @"\" + s1 + @"\";
                for (int i = 0; i < RequiredFiles.Count; i++)
                {
                    if (!copied[i] && RequiredFiles[i].Contains(FilesName))
                    {
                        if (ParseLinkAddress(RequiredFiles[i]) != 0)  // if its language file
                        {
                            // Language files for a status group are placed first, then that
                            // group's non-language files; the wrapper receives them in this order,
                            // grouped per entry of _monitoringSignalList.
                            allFiles[filescount] = RequiredFiles[i];
                            copied[i] = true;
                            filescount++;
                        }
                    }
                }

                // for every file in req file, separate out the non language files within req files

                for (int i = 0; i < RequiredFiles.Count; i++)
                {
                    if (!copied[i] && RequiredFiles[i].Contains(FilesName))
                    {
                        // Non-language files whose path holds "\A\_0" are skipped here; they are
                        // placed later only if they also contain "\_\".
                        if ((ParseLinkAddress(RequiredFiles[i]) == 0) && (!RequiredFiles[i].Contains(FilesName + @"_0")))
                        {
                            allFiles[filescount] = RequiredFiles[i];
                            copied[i] = true;
                            filescount++;
                        }
                    }
                }
            }

            // for every file in req file, separate out the non language first files within req files
            for (int i = 0; i < RequiredFiles.Count; i++)
            {
                // Unclaimed files under a "\_\" segment go last. Files matching neither a group
                // nor "\_\" are never placed and leave null slots at the end of allFiles, which
                // extraction skips. Example: with list ["A"] and files x\A\L.xml (ParseLinkAddress
                // nonzero), x\A\p.xml (zero) and x\_\q.xml, allFiles becomes [L, p, q].
                if (!copied[i] && RequiredFiles[i].Contains(@"\" + @"_" + @"\"))
                {
                    // allFiles is sized to RequiredFiles.Count and a file that a status group
                    // already copied is skipped, so every file has a slot.
                    if (filescount >= allFiles.Length) // prevent indexoutof range error
                    {
                        ret = false;
                        break;
                    }
                    else
                    {
                        allFiles[filescount] = RequiredFiles[i];
                        filescount++;
                    }
                }
            }

            //Create a temp folder to extract the zip contents
            string TempFolderPath = SelectedLanguage;
            // CreateDirectory also creates missing parents such as ActDrive and succeeds when the
            // folder already exists.
            Directory.CreateDirectory(TempFolderPath);
            // locate the DMS .zip for the target drive
            string DMSPath = _driveOfflineData.FileRef;
            // From here RequiredFiles collects the full paths actually written, and it becomes
            // OutFiles.
            RequiredFiles.Clear();
            // loop through .zip, extracting required files and saving to the local file system
            using (ZipFile zip = Ionic.Zip.ZipFile.Read(DMSPath))
            {
                foreach (string s4 in allFiles)
                {
                    if (!string.IsNullOrEmpty(s4))
                    {
                        foreach (ZipEntry e in zip.Entries)
                        {
                            string s4Temp = s4;
                            int lastIndex = s4Temp.LastIndexOf('\\');
                            if (lastIndex > 0 && lastIndex - 1 < s4Temp.Length)
                            {
                                s4Temp = s4Temp.Substring(lastIndex + 1); // shorten string to get actual filename
                            }
                            // Contains is a substring test, so one required file can match several
                            // entries, e.g. "p.xml" also matches "dir/ap.xml".
                            if (e.FileName.Contains(s4Temp))
                            {
                                string f = string.Empty;
                                f = e.FileName;
                                // The entry's folders are dropped and it is written flat into the
                                // temp folder; two matching entries with the same base name write
                                // one path, the later overwriting the earlier, and that path is
                                // added twice.
                                f = f.Substring(f.LastIndexOfAny(new[] { '\\', '/' }) + 1); // Isolate file name from path

                                f = TempFolderPath + @"\" + f; // construct required file path
                                FileStream fs = null;
                                try
                                {
                                    // An entry whose name would resolve outside the temp folder is
                                    // neither written nor listed.
                                    if (IsInsideFolder(TempFolderPath, f))
                                    {
                                        fs = new FileStream(f, FileMode.Create);
                                        e.Extract(fs); // This actually writes the file to the file system
                                        RequiredFiles.Add(f);
                                    }
                                }
                                catch (Exception e1)
                                {
                                    // A failed entry is logged and skipped, and extraction
                                    // continues with the next entry.
                                    Logger.Instance.Error("Is not possible to extract a DMS file: " + e1.Message);
                                    ret = false;
                                }
                                finally
                                {
                                    if (fs != null)
                                    {
                                        fs.Close();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (ret == true)
            {
                ret = true;
            }
            OutFiles = RequiredFiles;
            return ret;
        }

        /// <summary>
        /// Both paths are made absolute and normalized, and the folder gets exactly one trailing
        /// separator before the prefix test. So for folder C:\t, C:\t\a.xml passes while
        /// C:\tx\a.xml and C:\t\..\a.xml do not. Case is ignored.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Builds a (group, index, 0) entry for each signal index whose Type is neither 0 nor -1
        /// and whose PreDependency.Type is not 0; the values are left at 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private List<ConditionalParameter> LoadQuickPasswordList()
        {
            List<ConditionalParameter> returnValue = new List<ConditionalParameter>();
            foreach (DynamicSourceParameter passwordInfo in _hwOptionsX80SignalIndexes)
            {
                if (passwordInfo.Type != 0 && passwordInfo.Type != (SourceParameterKind)(-1) && (int)passwordInfo.PreDependency.Type != 0) // not String (G or P)
                {
                    returnValue.Add(new ConditionalParameter(passwordInfo.Address.Group, passwordInfo.Address.Index, 0));
                }
            }
            return returnValue;
        }

        /// <summary>
        /// For each signal index, searches the group with that Index for a parameter with the same
        /// index and an empty VariedSelectionValue and takes its scaled value; when several match,
        /// the last one found wins.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private List<ConditionalParameter> LoadQuickPasswordListValue(OfflineDriveParams_x80 _driveparams)
        {
            List<ConditionalParameter> returnValues = new List<ConditionalParameter>();
            int ParameterGroup = -1;
            int ParameterIndex = -1;
            uint value = 0;
            object retObj = null;
            foreach (DynamicSourceParameter passwordInfo in _hwOptionsX80SignalIndexes)
            {
                ParameterGroup = passwordInfo.Address.Group;
                ParameterIndex = passwordInfo.Address.Index;
                try
                {
                    foreach (OfflineGroup_x80 grp in _driveparams.Groups)
                    {
                        if (grp.Index == ParameterGroup)
                        {
                            foreach (OfflineParameter_x80 param in grp.Parameters)
                            {
                                if (string.IsNullOrEmpty(param.VariedSelectionValue))
                                {
                                    if (ParameterIndex == param.ParameterIndex)
                                    {
                                        retObj = GetScaledValue(param);
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // An exception while searching discards the value for this entry only, and the
                    // loop moves on.
                    Logger.Instance.Error("Error in OfflineX80_Class/GetAllOfflineParameterBrowserViews");
                    retObj = null;
                }
                if (retObj != null)
                {
                    // The scaled value must print as an unsigned integer: "42" is accepted, while
                    // "4.2" or "-1" sets the whole result to null and stops the loop, so the
                    // caller gets null rather than a partial list.
                    if (!uint.TryParse(retObj.ToString(), out value))
                    {
                        Logger.Instance.Error("Error in ReadQuickPasswordListValues(uint.TryParse)");
                        returnValues = null;
                        break;
                    }
                    returnValues.Add(new ConditionalParameter(ParameterGroup, ParameterIndex, value));
                }
            }
            return returnValues;
        }

        /// <summary>
        /// Wraps the browser groups with this drive; the list is null when _driveparams or its
        /// Groups is null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private OfflineDriveParameterSourceX80 LoadOfflineParameterSources(OfflineDriveParams_x80 _driveparams)
        {
            List<IDriveParameterGroup> _groups = GetAllOfflineParameterBrowserViews(_driveparams);
            return new OfflineDriveParameterSourceX80(this, _groups);
        }

        /// <summary>
        /// Returns null when parameters are missing; otherwise one group per visible offline group
        /// that ends up with at least one visible parameter view model.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private List<IDriveParameterGroup> GetAllOfflineParameterBrowserViews(OfflineDriveParams_x80 _driveparams)
        {
            List<IDriveParameterGroup> returnValue = null;

            if (_driveparams == null) { return null; }

            if (_driveparams.Groups == null) { return null; }

            // Password values are read before extraction because the wrapper takes them together
            // with the file list; a null list from a failed parse is passed on unchanged.
            List<ConditionalParameter> QuickPasswordInfoValues = LoadQuickPasswordListValue(_driveparams);
            List<string> drivelangstr = new List<string>();

            long _tick = DateTime.Now.Ticks;
            string tempFolderName = String.Format("tempXMLs_{0}", _tick);
            string tempSelectedLanguage = string.Empty;
            // Ticks make the folder name differ per call, as in %TEMP%\ActDrive\tempXMLs_<ticks>\,
            // so repeated calls do not share extracted files.
            tempSelectedLanguage = Path.GetTempPath() + @"ActDrive\" + tempFolderName + @"\";
            // A new wrapper is made per call; the handle from ReadAndParseOfflineLanguageFiles
            // ties the later name and view-model lookups to this parse and is released by
            // DestroyOffLineTexts.
            GarrotroWrapper _garrotroWrapper = new GarrotroWrapper();

            List<string> outFilesList;
            // drivelangstr is empty, so only the files chosen from _indexedGroups are
            // extracted; the bool result is not checked.
            SetFilesToLocalXML(ref _garrotroWrapper, tempSelectedLanguage, drivelangstr, out outFilesList);

            int result = _garrotroWrapper.ReadAndParseOfflineLanguageFiles(outFilesList, QuickPasswordInfoValues);

            Dictionary<int, IDriveParameterGroup> _parameterGroups = new Dictionary<int, IDriveParameterGroup>();
            string groupName = "ParameterName";

            foreach (OfflineGroup_x80 xgrp in _driveparams.Groups)
            {
                if (!xgrp.HIDE_UI_H)
                {
                    groupName = _garrotroWrapper.GetParameterGroupName(result, xgrp.Index);
                    DriveParameterGroup grp = new DriveParameterGroup((int)xgrp.Index, groupName);
                    // Add throws ArgumentException if two visible groups share an Index, and
                    // nothing here catches it.
                    _parameterGroups.Add((int)xgrp.Index, grp);
                    foreach (OfflineParameter_x80 par in xgrp.Parameters)
                    {
                        if (!par.HIDE_UI_H)
                        {
                            ParameterViewModel pvm = CreateParameterViewModel(_garrotroWrapper, result, par, _driveparams.SelectionLists.ToArray());
                            if (pvm != null)
                            {
                                grp.Add(pvm);
                            }
                        }
                    }
                    // A group whose parameters were all hidden or produced no view model is
                    // dropped again, so empty groups never reach the browser.
                    if (grp.ParameterList.Count < 1)
                    {
                        _parameterGroups.Remove((int)xgrp.Index);
                    }
                }
            }

            returnValue = _parameterGroups.Values.ToList<IDriveParameterGroup>();

            // parameter object is now populated and ready to use

            // a couple bits of cleanup, to allow rerunning, wrapper will not allow resending the XML path with the same language data present
            try
            {
                _garrotroWrapper.DestroyOffLineTexts(result);
                DirectoryInfo gsf1 = new DirectoryInfo(tempSelectedLanguage);
                // Only files directly in the folder are deleted, which matches the flat
                // extraction; any failure here, including in DestroyOffLineTexts, is swallowed so
                // the built groups are still returned.
                if (gsf1.Exists)
                {
                    FileInfo[] files = gsf1.GetFiles();
                    foreach (FileInfo s1 in files)
                    { s1.Delete(); }
                    gsf1.Delete();
                }
            }
            catch (Exception)
            {
            }
            return returnValue;
        }

        /// <summary>
        /// validValue is read as "min-max" and the check is inclusive: value "7" with "5-10" gives
        /// true, and "11" gives false. Only the first two parts of the split are used, so "1-5-9"
        /// means 1 to 5. A leading minus as in "-5-10" leaves an empty first part that fails to
        /// parse, giving false. An empty range and a non-numeric or negative value also give false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool checkValidValueParam(string value, string validValue)
        {
            string[] ValueMinMax = null;
            uint OutValue = 0;
            uint OutMin = 0, OutMax = 0;
            if (validValue == null || validValue == "")
            {
                return false;
            }
            else
            {
                ValueMinMax = validValue.Split('-');
                if (ValueMinMax.Length < 2)
                {
                    return false;
                }
                else
                {
                    if (uint.TryParse(value, out OutValue))
                    {
                        if (uint.TryParse(ValueMinMax[0], out OutMin))
                        {
                            if (uint.TryParse(ValueMinMax[1], out OutMax))
                            {
                                if (OutValue >= OutMin && OutValue <= OutMax)
                                {
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }
    }
}
