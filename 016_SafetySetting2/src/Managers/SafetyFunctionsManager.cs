/*
 * Loads safety function definitions for two sources, the FSO and the drive, and uses them to
 * prepare a safety settings view model. Raw UFF container bytes arrive either as byte arrays
 * through Update or from two files through the path overload of UpdateViewModel, and are held in
 * one MemoryStream per source. UpdateViewModel deserializes each container and parses the text
 * payload of its UffEndAndNonUffData entries line by line into SafetyFunction lists. It then pairs
 * FSO and drive functions by name and version into the common list and collects the group/index
 * parameters to watch. Dispose releases both streams and the message window provider.
 */
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using SafetySetting2.Models;
using UffTool.UffSections;
using SafetySetting2.Interfaces;
using System.Linq;

namespace SafetySetting2.Managers
{
    /// <summary>
    /// Class <c>SafetyFunctionsManager</c> helps to handle different safetyFunctions. /
    /// </summary>
    public class SafetyFunctionsManager : IDisposable
    {
        /// <summary>
        /// The three function lists and the watch list are cleared and rebuilt on every call of
        /// UpdateViewModel, so they only reflect the streams' contents at the last call.
        /// </summary>
        private List<SafetyFunction> _commonDriveFSOSafetyFuncs;
        private List<SafetyFunction> _driveSafetyFuncs;
        /// <summary>
        /// Each stream holds the raw UFF container bytes for its source; Update and Reset replace
        /// it after disposing the old one, and Dispose sets it to null.
        /// </summary>
        private MemoryStream _driveSafetyFunctionsStream;
        private List<SafetyFunction> _fsoSafetyFuncs;
        private MemoryStream _fsoSafetyFunctionsStream;
        private ICustomLogger _logger;
        private IMessageWindowProvider _messageWindowProvider;
        private List<SafetyFunctionGrpIndex> _parametersToWatch;

        /// <summary>
        /// List of common safety functions that are common between FSO and Drive. /
        /// </summary>
        public List<SafetyFunction> CommonDriveFSOSafetyFuncs => _commonDriveFSOSafetyFuncs;

        /// <summary>
        ///  List of safety functions (only Drive). /
        /// </summary>
        public List<SafetyFunction> DriveSafetyFuncs => _driveSafetyFuncs;

        /// <summary>
        /// MemoryStream to hold Drive safety function data
        /// </summary>
        public MemoryStream DriveSafetyFunctionsStream => _driveSafetyFunctionsStream;

        /// <summary>
        /// List of safety functions (only FSO). /
        /// </summary>
        public List<SafetyFunction> FsoSafetyFuncs => _fsoSafetyFuncs;

        /// <summary>
        /// MemoryStream to hold Fso safety function data
        /// </summary>
        public MemoryStream FSOSafetyFunctionsStream => _fsoSafetyFunctionsStream;

        /// <summary>
        /// List of parameters (indices) that are used to show/hide certain function parameters in UI
        /// </summary>
        public List<SafetyFunctionGrpIndex> ParametersToWatch => _parametersToWatch;

        #region â™¦Constructor

        /// <summary>
        /// Creates an instance of SafetyFunctionsManager. /
        /// </summary>
        /// <param name="logger">Logger to log data. /</param>
        /// <param name="messageWindowProvider">Provider used to show messages to the user. /</param>
        public SafetyFunctionsManager(ICustomLogger logger, IMessageWindowProvider messageWindowProvider)
        {
            // Every collection and stream starts empty rather than null, so the properties and the
            // Clear calls in UpdateViewModel work before the first update.
            _commonDriveFSOSafetyFuncs = new List<SafetyFunction>();
            _driveSafetyFuncs = new List<SafetyFunction>();
            _driveSafetyFunctionsStream = new MemoryStream();
            _fsoSafetyFuncs = new List<SafetyFunction>();
            _fsoSafetyFunctionsStream = new MemoryStream();
            _parametersToWatch = new List<SafetyFunctionGrpIndex>();
            _logger = logger;
            _messageWindowProvider = messageWindowProvider;
        }

        #endregion

        #region â™¦Public

        /// <summary>
        /// Update the SafetyFunctionsManager form a byte array. /
        /// </summary>
        /// <param name="fsoFunctions">Fso safety functions. /</param>
        /// <param name="driveFunctions">Drive safety functions. /</param>
        public void Update(byte[] fsoFunctions, byte[] driveFunctions)
        {
            // The old stream is disposed before the reference is replaced, so repeated updates do
            // not leave earlier buffers open.
            if (_fsoSafetyFunctionsStream != null)
            {
                _fsoSafetyFunctionsStream.Dispose();
            }

            // A stream built from a byte array wraps that array at position 0, so UpdateViewModel
            // can read it directly; an empty array gives a zero-length stream, which
            // UpdateViewModel rejects.
            _fsoSafetyFunctionsStream = new MemoryStream(fsoFunctions);

            if (_driveSafetyFunctionsStream != null)
            {
                _driveSafetyFunctionsStream.Dispose();
            }

            _driveSafetyFunctionsStream = new MemoryStream(driveFunctions);
        }

        /// <summary>
        ///  Update the viewModel with parameters available in safety functions. /
        /// </summary>
        /// <param name="viewModel">View model to be populated. /</param>
        /// <returns>True if view model is populated. /</returns>
        public bool UpdateViewModel(ISafetySettingsViewModel viewModel)
        {
            // Stays true on every path that reaches the end; the only false result comes from the
            // empty-stream check below.
            bool retValue = true;
            List<UFFBase> uffs = null;

            ////Update Fso safety functions
            _fsoSafetyFuncs.Clear();

            ////Update Drive safety functions
            _driveSafetyFuncs.Clear();

            ////Update CommonDriveFSO safety functions
            _commonDriveFSOSafetyFuncs.Clear();
            // Clearing happens before the stream check, so after a false return all four lists are
            // empty rather than holding results of an earlier call.
            _parametersToWatch.Clear();

            // A null or zero-length stream for either source means there is nothing to parse; the
            // user gets a dialog and the caller gets false. For example, the path overload with an
            // empty path leaves both fresh streams at length 0 and lands here.
            if (_driveSafetyFunctionsStream == null || _fsoSafetyFunctionsStream == null
                || _driveSafetyFunctionsStream.Length <= 0 || _fsoSafetyFunctionsStream.Length <= 0)
            {
                _messageWindowProvider.ShowDialog("Non safety feature update package is loaded(software download is active). There is no safety functions available.", "No safety functions available.");
                return false; ////Incorrect firmware is selected, so return false.
            }

            UffContainer fsoUffFile = new UffContainer();
            // Rewinding is needed because ConvertFileToMemoryStream leaves the position at the end
            // of the written data; without it DeSerialize would start past the content.
            this._fsoSafetyFunctionsStream.Seek(0, SeekOrigin.Begin);
            uffs = fsoUffFile.DeSerialize(this._fsoSafetyFunctionsStream, false);

            // Only UffEndAndNonUffData entries carry the safety function text; UffNonUffDataInfo
            // entries and any other section types add nothing.
            foreach (UFFBase ufBase in uffs)
            {
                if (ufBase is UffNonUffDataInfo)
                {
                    continue;
                }

                if (ufBase is UffEndAndNonUffData)
                {
                    // The uncompressed payload is copied into its own stream so
                    // LoadSafetyFunctions can read it as text, tagging every function found as
                    // coming from the FSO.
                    using (var stream = new MemoryStream(((UffEndAndNonUffData)ufBase).UncompressedPayload.ToArray()))
                    {
                        LoadSafetyFunctions(stream, SafetyFuncSource.FSO);
                    }
                }
            }

            UffContainer uffFile = new UffContainer();
            uffs.Clear();

            this._driveSafetyFunctionsStream.Seek(0, SeekOrigin.Begin);
            // The drive container is handled exactly like the FSO one, but its functions go into
            // the drive list.
            uffs = uffFile.DeSerialize(this._driveSafetyFunctionsStream, false);

            foreach (var ufBase in uffs)
            {
                if (ufBase is UffNonUffDataInfo)
                {
                    continue;
                }

                if (ufBase is UffEndAndNonUffData)
                {
                    using (var stream = new MemoryStream(((UffEndAndNonUffData)ufBase).UncompressedPayload.ToArray()))
                    {
                        LoadSafetyFunctions(stream, SafetyFuncSource.Drive);
                    }
                }
            }

            // Runs only after both sources are loaded, because pairing needs the complete FSO and
            // drive lists.
            FilterCommonParametersAmongDriveAndFSO(viewModel);

            return retValue;
        }

        /// <summary>
        /// Update the viewModel with parameters available in safety functions. /
        /// </summary>
        /// <param name="viewModel">View model to be updated. /</param>
        /// <param name="fsoSafetyFunctionPath">Safety function file path for Fso (encrypted). /</param>
        /// <param name="driveSafetyFunctionPath">Safety function file path for Drive (encrypted). /</param>
        /// <returns>True if view model is populated, false otherwise. /</returns>
        public bool UpdateViewModel(ISafetySettingsViewModel viewModel, string fsoSafetyFunctionPath, string driveSafetyFunctionPath)
        {
            // Fresh empty streams are created first, so the file contents are written into clean
            // buffers and never appended to older data.
            Reset();
            // The result is not checked; if a path is null or empty the streams stay empty and the
            // next call returns false through its empty-stream check.
            CreateStreamFromFile(fsoSafetyFunctionPath, driveSafetyFunctionPath);

            return UpdateViewModel(viewModel);
        }

        /// <summary>
        /// Method to filter common parameters between function should have same ValueNameList, based on the current
        /// drive side parameters. (Common parameter = should have same ValueNameList between all functions)
        /// </summary>
        protected internal void FilterCommonParameterSelectionLists(ISafetySettingsViewModel viewModel)
        {
            // Nothing is filtered when there is no view model or no parameter collection.
            if (viewModel?.Parameters == null)
            {
                return;
            }

            foreach (SafetyParameter parameter in viewModel.Parameters)
            {
                // Only enumerated parameters that target both sides and have a value list are
                // narrowed; every other parameter keeps its full list.
                if (parameter?.ValueNameList == null || parameter.ValueType != SafetyParameterType.Enumerated || parameter.Target != SafetyParameterTarget.Common)
                {
                    continue;
                }

                try
                {
                    ////Fetch current drive value for parameter (ValueNameList)
                    string path = string.Format("p{0}in{1}g{2}i{3}", viewModel.Channel, viewModel.Node, parameter.Group, parameter.Index);
                    // The drive's current value is read through the server using a path built from
                    // channel, node, group and index; with channel 1, node 3, group 2 and index 15
                    // the path is "p1in3g2i15". A result that is not a uint array becomes null
                    // through the as cast.
                    uint[] driveGroups = viewModel.Server.ReadValue(path) as uint[];
                    List<int> driveValues = driveGroups?.Select(x => (int)x).ToList();
                    // When the drive reports no values the list is left untouched rather than
                    // emptied.
                    if (driveValues == null || driveValues.Count == 0)
                    {
                        continue;
                    }

                    ////Remove entries that do not match the current drive value for parameter
                    parameter.ValueNameList.RemoveAll(x => !driveValues.Contains(x.Value));
                }
                catch (Exception ex)
                {
                    // A failure on one parameter is logged and the loop moves on, so one
                    // unreadable parameter does not stop the rest from being filtered.
                    _logger.Error("FilterCommonParameterSelectionLists : Error on trying to find current value for parameter = " + ex.Message);
                }
            }
        }

        /// <summary>
        ///  Cleanup the streams. /
        /// </summary>
        public void Dispose()
        {
            // Each stream is disposed and then set to null, so a second Dispose call skips the
            // disposal.
            if (_driveSafetyFunctionsStream != null)
            {
                _driveSafetyFunctionsStream.Dispose();
            }

            _driveSafetyFunctionsStream = null;

            if (_fsoSafetyFunctionsStream != null)
            {
                _fsoSafetyFunctionsStream.Dispose();
            }

            _fsoSafetyFunctionsStream = null;

            // The provider is disposed only when its runtime type implements IDisposable;
            // otherwise only the reference is dropped.
            if (_messageWindowProvider != null)
            {
                (_messageWindowProvider as IDisposable)?.Dispose();
            }

            _messageWindowProvider = null;
            _logger = null;
        }

        #endregion

        #region â™¦Non Public

        /// <summary>
        /// Only disposes; the caller must assign a new stream, as Reset does, because the field
        /// still points at the disposed one.
        /// </summary>
        private void CloseStreamIfValid(MemoryStream inStream)
        {
            if (inStream != null)
            {
                inStream.Dispose();
            }
        }

        /// <summary>
        /// Always returns true; its work is the side effect of filling the common list and the
        /// watch list, which UpdateViewModel cleared beforehand.
        /// </summary>
        private bool FilterCommonParametersAmongDriveAndFSO(ISafetySettingsViewModel viewModel)
        {
            bool retValue = true;

            // Selection lists of common enumerated parameters are narrowed to the drive's current
            // values before the functions are paired.
            FilterCommonParameterSelectionLists(viewModel);

            // Each FSO function is compared with the drive functions; the first drive function
            // with an equal name and an equal version makes it common. A name match with a
            // different version adds nothing, and the break stops after the first full match.
            foreach (SafetyFunction commonDriveFSOSafetyFunction in this._fsoSafetyFuncs)
            {
                foreach (SafetyFunction driveSafetyFunction in _driveSafetyFuncs)
                {
                    if (driveSafetyFunction.Name == commonDriveFSOSafetyFunction.Name)
                    {
                        if (commonDriveFSOSafetyFunction.Version == driveSafetyFunction.Version)
                        {
                            //// CommonDriveFSO safety functions
                            _commonDriveFSOSafetyFuncs.Add(commonDriveFSOSafetyFunction);
                            _parametersToWatch.Add(commonDriveFSOSafetyFunction.VersionParameter);
                            break;
                        }
                    }
                }

                // Independently of the match above, a non-common FSO function whose Target is FSO
                // also puts its version parameter on the watch list, so one function can add the
                // same parameter twice.
                if (!commonDriveFSOSafetyFunction.IsCommon)
                {
                    if (commonDriveFSOSafetyFunction.Target == SafetyFuncSource.FSO)
                    {
                        _parametersToWatch.Add(commonDriveFSOSafetyFunction.VersionParameter);
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Reads the payload as text lines and appends one SafetyFunction per parameter entry line
        /// to the list chosen by srcType. Lines are only parsed while one of the two section flags
        /// is set. Any exception, such as a version that is not a number, is logged and ends
        /// reading of that payload, keeping the functions already added.
        /// </summary>
        private void LoadSafetyFunctions(MemoryStream ms, SafetyFuncSource srcType)
        {
            if (ms == null)
            {
                return;
            }

            try
            {
                string line = string.Empty;
                SafetyFunction f;
                // The first flag is set by the common-parameter and node-partition begin markers
                // and cleared by the function begin and node-partition end markers. The second
                // flag is set by the two show/hide begin markers and cleared by the two end
                // markers.
                bool[] func = new bool[2] { false, false };
                // The partition survives from line to line until the next NODE line changes it,
                // and it selects which group markers are read.
                uint partition = 0;

                using (StreamReader sr = new StreamReader(ms))
                {
                    while (sr.Peek() >= 0)
                    {
                        line = sr.ReadLine();

                        // Marker lines are compared before trimming, so they only match when the
                        // whole line is exactly the marker.
                        switch (line)
                        {
                            case "%CommonParameterFunctionBegin%":
                                func[0] = true;
                                break;
                            case "%CommonParameterFunctionEnd%":
                                func[1] = false;
                                break;
                            case "%FunctionBegin%":
                                func[0] = false;
                                break;
                            case "%FunctionEnd%":
                                func[1] = false;
                                break;
                            case "%ShowHideParameterEntryBegin%":
                                func[1] = true;
                                break;
                            case "%CommonParameterShowHideEntryBegin%":
                                func[1] = true;
                                break;
                            case "%NodePartitionEntryEnd%":
                                func[0] = false;
                                break;
                            case "%NODEPARTITIONENTRYBEGIN%":
                                func[0] = true;
                                break;
                        }

                        if (func[0] || func[1])
                        {
                            line = line.Trim();
                            if (line.StartsWith("NODE") && line.EndsWith(")"))
                            {
                                // node
                                int startIndex = -1;
                                int endIndex = -1;
                                int length = 0;

                                startIndex = line.IndexOf("NODE");
                                endIndex = line.IndexOf(")");

                                if (startIndex >= 0 && endIndex > startIndex)
                                {
                                    // The number starts six characters after the start of "NODE",
                                    // which skips the four letters and the two characters after
                                    // them, and ends before the first ')'; a line "NODExx2)" gives
                                    // partition 2. A text that is not a number resets the
                                    // partition to 0.
                                    length = endIndex - (startIndex + 6);
                                    try
                                    {
                                        partition = Convert.ToUInt32(line.Substring(startIndex + 6, length));
                                    }
                                    catch (Exception ex)
                                    {
                                        partition = 0;
                                        _logger.Error("Error on computing node partition" + ex.Message);
                                    }
                                }
                            }

                            if (line.StartsWith("%ParameterEntryBegin%") == true && line.EndsWith("%ParameterEntryEnd%") == true)
                            {
                                f = new SafetyFunction();
                                // The function is common when the first section flag is set at the
                                // time its line is read.
                                f.IsCommon = func[0];

                                string start = "ParameterGroup=", end = "ParameterFunctionVersionIndex=";
                                // In partition 2 the parameter list sits between the "G2"-prefixed
                                // markers instead of the plain ones.
                                if (partition == 2)
                                {
                                    start = "G2ParameterGroup=";
                                    end = "G2ParameterFunctionVersionIndex=";
                                }

                                int startIndex = -1;
                                int endIndex = -1;
                                int length = 0;

                                // A greater-than-zero check requires each marker to appear after
                                // the line start, and the end marker must follow the start one;
                                // otherwise the field keeps its default.
                                startIndex = line.IndexOf("ParameterFunctionName=");
                                endIndex = line.IndexOf("ParameterFunctionVersion=");

                                if (startIndex > 0 && endIndex > startIndex)
                                {
                                    // The offset 22 is the length of "ParameterFunctionName=", so
                                    // for
                                    // "...ParameterFunctionName=ABCParameterFunctionVersion=..."
                                    // the name is "ABC".
                                    length = endIndex - (startIndex + 22);
                                    f.Name = line.Substring(startIndex + 22, length);
                                }

                                startIndex = line.IndexOf("ParameterFunctionVersion=");
                                endIndex = line.IndexOf("ParameterFunctionMain=");
                                if (startIndex > 0 && endIndex > startIndex)
                                {
                                    // The offset 25 is the length of "ParameterFunctionVersion=",
                                    // so the text up to "ParameterFunctionMain=" is parsed as the
                                    // version, and "3" gives version 3.
                                    length = endIndex - (startIndex + 25);
                                    f.Version = Convert.ToUInt32(line.Substring(startIndex + 25, length));
                                }

                                startIndex = line.IndexOf("ParameterFunctionMain=");
                                endIndex = line.IndexOf("%ParameterEntryEnd%");
                                if (startIndex > 0 && endIndex > startIndex)
                                {
                                    length = endIndex - (startIndex + 22);
                                    // The main parameter is written as group.index; "2.15" becomes
                                    // Group 2 and Index 15, and a text without a dot leaves
                                    // VersionParameter unset.
                                    string[] indices = line.Substring(startIndex + 22, length).Split('.');
                                    if (indices.Length > 1)
                                    {
                                        f.VersionParameter = new SafetyFunctionGrpIndex { Group = Convert.ToInt32(indices[0]), Index = Convert.ToInt32(indices[1]) };
                                    }
                                }

                                startIndex = line.IndexOf(start);
                                endIndex = line.IndexOf(end);
                                if (startIndex > 0 && endIndex > startIndex)
                                {
                                    length = endIndex - (startIndex + start.Length);
                                    // The parameter list between the chosen group markers is
                                    // comma-separated, and each item is passed on to AddToList as
                                    // it stands.
                                    string[] indices = line.Substring(startIndex + start.Length, length).Split(',');
                                    for (int i = 0; i < indices.Length; i++)
                                    {
                                        f.AddToList(indices[i]);
                                    }
                                }

                                // A source other than FSO or Drive builds the function but stores
                                // it nowhere.
                                if (srcType == SafetyFuncSource.FSO)
                                {
                                    _fsoSafetyFuncs.Add(f);
                                }
                                else if (srcType == SafetyFuncSource.Drive)
                                {
                                    _driveSafetyFuncs.Add(f);
                                }
                            }
                            ////SHOW HIDE HANDLING
                            else if (line.StartsWith("%ParameterShowHideEntryBegin%") == true && line.EndsWith("%ParameterShowHideEntryEnd%") == true)
                            {
                                SafetyShowHide showHide = new SafetyShowHide();

                                int startIndex = -1;
                                int endIndex = -1;
                                int length = 0;

                                startIndex = line.IndexOf("ParameterFunctionVersion=");
                                endIndex = line.IndexOf("ParameterFunctionMain=");
                                if (startIndex > 0 && endIndex > startIndex)
                                {
                                    length = endIndex - (startIndex + 25);
                                    showHide.CompareValue = Convert.ToInt32(line.Substring(startIndex + 25, length));
                                }

                                startIndex = line.IndexOf("ParameterFunctionMain=");
                                endIndex = line.IndexOf("%ParameterEntryEnd%");
                                if (startIndex > 0 && endIndex > startIndex)
                                {
                                    length = endIndex - (startIndex + 22);
                                    string[] indices = line.Substring(startIndex + 22, length).Split('.');
                                    if (indices.Length > 1)
                                    {
                                        showHide.CompareParameter = new SafetyFunctionGrpIndex { Group = Convert.ToInt32(indices[0]), Index = Convert.ToInt32(indices[1]) };
                                    }
                                }

                                startIndex = line.IndexOf("ParameterGroup=");
                                endIndex = line.IndexOf("ParameterFunctionVersionIndex=");
                                if (startIndex > 0 && endIndex > startIndex)
                                {
                                    length = endIndex - (startIndex + 15);
                                    string[] indices = line.Substring(startIndex + 15, length).Split(',');
                                    for (int i = 0; i < indices.Length; i++)
                                    {
                                        showHide.AddShowParameter(indices[i]);
                                    }
                                }

                                startIndex = line.IndexOf("ParameterIndice=");
                                endIndex = line.IndexOf("ParameterFunctionVersession=");
                                if (startIndex > 0 && endIndex > startIndex)
                                {
                                    length = endIndex - (startIndex + 16);
                                    string[] indices = line.Substring(startIndex + 16, length).Split(',');
                                    for (int i = 0; i < indices.Length; i++)
                                    {
                                        showHide.AddHideParameter(indices[i]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("LoadSafetyFunctions : " + ex.Message);
            }
        }

        /// <summary>
        /// Called before loading from files so each stream starts empty at position 0.
        /// </summary>
        private void Reset()
        {
            CloseStreamIfValid(_fsoSafetyFunctionsStream);
            _fsoSafetyFunctionsStream = new MemoryStream();

            CloseStreamIfValid(_driveSafetyFunctionsStream);
            _driveSafetyFunctionsStream = new MemoryStream();
        }

        private bool CreateStreamFromFile(string fsoSafetyFunctionPath, string driveSafetyFunctionPath)
        {
            bool retValue = true;

            do
            {
                // The do/while(false) block acts as a block that can be left with break. Either
                // check fails the call without touching the streams.
                if (_fsoSafetyFunctionsStream == null || _driveSafetyFunctionsStream == null)
                {
                    retValue = false;
                    break;
                }

                if (string.IsNullOrEmpty(fsoSafetyFunctionPath) || string.IsNullOrEmpty(driveSafetyFunctionPath))
                {
                    retValue = false;
                    break;
                }

                // The FSO file is read before the drive file; an exception from opening either
                // file is not caught here and reaches the caller of UpdateViewModel.
                ConvertFileToMemoryStream(fsoSafetyFunctionPath, _fsoSafetyFunctionsStream);
                ConvertFileToMemoryStream(driveSafetyFunctionPath, _driveSafetyFunctionsStream);
            }
            while (false);

            return retValue;
        }

        private void ConvertFileToMemoryStream(string path, MemoryStream ms)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // The buffer is sized to the whole file, and the bytes are written at the stream's
                // current position, which is left at the end of the data.
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                ms.Write(bytes, 0, bytes.Length);
            }
        }

        #endregion
    }
}
