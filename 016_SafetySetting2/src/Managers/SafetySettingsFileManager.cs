/*
 * Moves a drive's safety configuration between the application and a zip package file. Export
 * writes the parameters as UTF-16 XML and a UFF file into a working folder keyed by channel and
 * node. It then zips those files with the two safety-function streams and, when present, the
 * sanity checker's script buffer. Import unpacks a chosen package into the same working folder on
 * a background worker while the calling thread pumps messages. It then hands the unpacked files to
 * the view-model and parses the parameter XML back into it. The view-model's version, date and
 * user are shared state: export rewrites them and import restores them from the file.
 */
using Core.Interfaces;
using Core.Lib.BaseClass;
using Core.Lib.Files.Dialog;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Services;
using Ionic.Zip;
using Microsoft.Win32;
using SafetySetting2.Interfaces;
using SafetySetting2.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using UffTool.UffSections;

namespace SafetySetting2.Managers
{
    /// <summary>
    /// Apart from its injected services it uses static helpers (Utils, GlobalInfo,
    /// VersionExtension). Whether a run is automatic or driven by dialogs is read from
    /// GlobalInfo.Args.ABStartUpArgs, not taken from constructor arguments.
    /// </summary>
    public class SafetySettingsFileManager : ISafetySettingsFileManager
    {
        /// <summary>
        /// Separator placed between channel and node in working file names.
        /// </summary>
        private const string ChannelNodeSeparator = "";

        /// <summary>
        /// Suffix of the exported UFF file.
        /// </summary>
        private const string UffFileSuffix = "";

        /// <summary>
        /// Suffix of the additional channel file added to the package.
        /// </summary>
        private const string AdditionalFileSuffix = "";

        /// <summary>
        /// Suffix of the exported parameter file.
        /// </summary>
        private const string ParameterFileSuffix = "";

        /// <summary>
        /// Format of the package name built from the drive name and address.
        /// </summary>
        private const string DriveFileNameFormat = "";

        /// <summary>
        /// Pattern replaced in the package name.
        /// </summary>
        private const string FileNamePattern = "";

        /// <summary>
        /// Replacement for the pattern in the package name.
        /// </summary>
        private const string FileNameReplacement = "";

        /// <summary>
        /// Extension of the package file.
        /// </summary>
        private const string PackageFileExtension = "";

        /// <summary>
        /// Filter of the package file dialogs.
        /// </summary>
        private const string ParameterFileFilter = "";

        /// <summary>
        /// Package entry of the FSO safety functions.
        /// </summary>
        private const string DriveSafetyFunctionsFile = "";

        /// <summary>
        /// Package entry of the drive safety functions.
        /// </summary>
        private const string DriveSafetyFunctionFileDefinition = "";

        /// <summary>
        /// Package entry of the step sequence.
        /// </summary>
        private const string DStepSequenceFile = "";

        /// <summary>
        /// Unpacked parameter definition file.
        /// </summary>
        private const string ParameterDefinitionFile = "";

        /// <summary>
        /// Unpacked parameter file.
        /// </summary>
        private const string ParameterFile = "";

        /// <summary>
        /// Runs work on the UI thread: the save dialog during export and the error message box
        /// raised from the import worker.
        /// </summary>
        private readonly IDispatcherProxy dispatcherProxy;

        /// <summary>
        /// Object instance the localization provider.
        /// </summary>
        private readonly ILocalizationProvider localizationProvider;

        /// <summary>
        /// Object instance the custom logger.
        /// </summary>
        private readonly ICustomLogger customLogger;

        /// <summary>
        /// Object instance the message window provider.
        /// </summary>
        private readonly IMessageWindowProvider messageWindowProvider;

        /// <summary>
        /// Object instance the progress window.
        /// </summary>
        private readonly IProgressWindow progressWindow;

        /// <summary>
        /// Object instance the pump message.
        /// </summary>
        private readonly IPumpMessage pumpMessage;
        /// <summary>
        /// Object instance the save file dialog provider.
        /// </summary>
        private readonly ISaveFileDialogProxy saveFileDialog;

        /// <summary>
        /// Object instance the UFF serializer.
        /// </summary>
        private readonly UffSerializer serializer;

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="SafetySettingsFileManager"/> class.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        /// <param name="localizationProvider">The localization provider.</param>
        /// <param name="progressWindow">The progress window.</param>
        /// <param name="messageWindowProvider">The message window provider.</param>
        /// <param name="dispatcherProxy">The dispatcher proxy.</param>
        /// <param name="saveFileDialog">The save file dialog.</param>
        /// <param name="customLogger">The custom logger.</param>
        /// <param name="pumpMessage">The pump message.</param>
        public SafetySettingsFileManager(UffSerializer serializer, 
            ILocalizationProvider localizationProvider, 
            IProgressWindow progressWindow, 
            IMessageWindowProvider messageWindowProvider, 
            IDispatcherProxy dispatcherProxy, 
            ISaveFileDialogProxy saveFileDialog, 
            ICustomLogger customLogger, 
            IPumpMessage pumpMessage)
        {
            this.localizationProvider = localizationProvider;
            this.customLogger = customLogger;
            this.progressWindow = progressWindow;
            this.messageWindowProvider = messageWindowProvider;
            this.pumpMessage = pumpMessage;
            this.dispatcherProxy = dispatcherProxy;
            this.saveFileDialog = saveFileDialog;
            this.serializer = serializer;
        }

        /// <summary>
        /// Start Export action
        /// </summary>
        /// <param name="viewModel">Safety configuration ViewModel</param>
        /// <returns>Result of operation</returns>
        public bool ExportToFile(ISafetySettingsViewModel viewModel)
        {
            if (viewModel == null)
            {
                return false;
            }

            // Stays null unless the view-model is a MainViewModel with a sanity checker; a null
            // buffer means the package gets no step sequence entry.
            byte[] sequeqncebuffer = null;
            if (viewModel is ViewModel.MainViewModel mvm)
            {
                SanityChecker sanitychecker = mvm.GetSanityChecker();
                sequeqncebuffer = sanitychecker != null
                    ? sanitychecker.GetScriptBuffer()
                    : null;
            }

            // The three working files share one base name built from channel and node, so each
            // channel and node pair reuses the same paths on every export.
            string uffFile = Utils.GetSSWorkingFolder() +
                viewModel.Channel.ToString() + ChannelNodeSeparator +
                viewModel.Node.ToString() + UffFileSuffix;
            string additionalFile = Utils.GetSSWorkingFolder() +
                viewModel.Channel.ToString() + ChannelNodeSeparator +
                viewModel.Node.ToString() + AdditionalFileSuffix;
            string parameterFile = Utils.GetSSWorkingFolder() +
                viewModel.Channel.ToString() + ChannelNodeSeparator +
                viewModel.Node.ToString() + ParameterFileSuffix;
            // These paths are handed to AddFiles below, which reads them from disk when the
            // package is built.
            string[] selectedChannelSafetyFiles = new string[] { uffFile, additionalFile, parameterFile };

            bool createPackage = false;
            string targetFileName = string.Empty;
            // In automatic start-up mode no dialog appears: the package name is formatted from the
            // drive's name and address, passed through the regex replacement and handed to
            // Utils.GetNumberedFile with the configured save location.
            if (GlobalInfo.Args.ABStartUpArgs.IsActive)
            {
                createPackage = true;
                DriveProperties driveProperties = viewModel.DriveParameterSource.DriveProperties;
                string packageName = string.Format(DriveFileNameFormat, driveProperties.Name, driveProperties.Address);
                packageName = Regex.Replace(packageName, FileNamePattern, FileNameReplacement);
                targetFileName = Utils.GetNumberedFile(
                    GlobalInfo.Args.ABStartUpArgs.ParameterFileSaveLocation,
                    packageName,
                    PackageFileExtension,
                    2u);
            }
            else
            {
                // Interactive mode: the dialog runs through the dispatcher, and createPackage and
                // targetFileName are set only when the user confirms with OK.
                this.saveFileDialog.Filter = ParameterFileFilter;
                this.saveFileDialog.CheckFileExists = false;
                this.saveFileDialog.OverwritePrompt = true;
                this.dispatcherProxy.Invoke(() =>
                {
                    if (this.saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        createPackage = true;
                        targetFileName = this.saveFileDialog.FileName;
                    }
                });
            }

            // A cancelled dialog or an empty target counts as a successful no-op, so the caller
            // gets true although nothing was written.
            if (!createPackage || string.IsNullOrWhiteSpace(targetFileName))
            {
                return true;
            }

            // With no parameters the export fails before any working file is touched.
            if (viewModel.Parameters.Count == 0)
            {
                return false;
            }

            try
            {
                // SaveFile runs first and increments the model's version. ExportToUff is then
                // called with downLoad false, so UpdateToVersion only refreshes date and user, and
                // the UFF file carries the version SaveFile just produced.
                SaveFile(viewModel, parameterFile);
                ExportToUff(viewModel, uffFile, false, SafetyFuncSource.FSO);
            }
            catch (System.Exception exception)
            {
                // A failure writing either working file ends the export with a message box, and no
                // package is created.
                messageWindowProvider.ShowDialog(exception.Message, "SafetyConfig Message", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }

            // If either safety-function stream is missing or empty, the export fails without a
            // dialog.
            if (!DriveSafetyFunctionsTestResult(viewModel.SafetyFunctionsManager))
            {
                return false;
            }

            try
            {
                // Both streams are rewound so the zip entries receive their whole content from the
                // start, not only what lies after the current position.
                viewModel.SafetyFunctionsManager.FSOSafetyFunctionsStream.Seek(0, SeekOrigin.Begin);
                viewModel.SafetyFunctionsManager.DriveSafetyFunctionsStream.Seek(0, SeekOrigin.Begin);
            }
            catch (System.Exception excep)
            {
                customLogger.Error("Exception occur while setting up the position of the streams " + excep.Message);
                messageWindowProvider.ShowDialog("Exception occur while setting up the position of the streams", "SafetyConfig Message", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }

            try
            {
                // The empty directory path puts the working files at the archive root; the two
                // streams and the optional buffer become named entries.
                using (ZipFile zipFile = new ZipFile())
                {
                    zipFile.AddFiles(selectedChannelSafetyFiles, "");
                    zipFile.AddEntry(DriveSafetyFunctionsFile, viewModel.SafetyFunctionsManager.FSOSafetyFunctionsStream);
                    zipFile.AddEntry(DriveSafetyFunctionFileDefinition, viewModel.SafetyFunctionsManager.DriveSafetyFunctionsStream);
                    if (sequeqncebuffer != null)
                    {
                        zipFile.AddEntry(DStepSequenceFile, sequeqncebuffer);
                    }
                    zipFile.Save(targetFileName);
                }
            }
            catch (System.Exception ex)
            {
                // Packaging errors are only logged; the user sees no dialog and the method returns
                // false.
                customLogger.Error("Exception occur while exporting the configuration " + ex.Message);
                return false;
            }

            if (!GlobalInfo.Args.ABStartUpArgs.IsActive)
            {
                // The confirmation appears only in interactive mode, so automatic runs finish
                // without prompts.
                this.messageWindowProvider.ShowDialog(targetFileName, "File export done!");
            }
            return true;
        }

        /// <summary>
        /// Exports to UFF file.
        /// </summary>
        /// <param name="model">The view-model.</param>
        /// <param name="filepath">The filepath.</param>
        /// <param name="downLoad">Flag indicating if the file shall be
        /// downloaded.
        /// </param>
        /// <param name="safetyFileTarget">The safety file target.</param>
        public void ExportToUff(ISafetySettingsViewModel model, 
            string filepath, bool downLoad,
            SafetyFuncSource safetyFileTarget)
        {
            if (model == null)
            {
                return;
            }

            // The model is stamped by UpdateToVersion before serializing, so every export changes
            // the model's date and user. The serializer receives that version record plus the
            // model's safety order and parameters.
            this.serializer.ExportToUff(
                filepath,
                this.UpdateToVersion(model, downLoad),
                safetyFileTarget,
                model.SafetyOrder,
                model.Parameters);
        }

        /// <summary>
        /// Start Import action
        /// </summary>
        /// <param name="model">Safety configuration ViewModel</param>
        /// <returns>Result of operation</returns>
        public bool ImportFromFile(ISafetySettingsViewModel model)
        {
            bool? result = false;
            if (model == null)
            {
                return false;
            }

            // Entries are unpacked below this prefix; the four derived paths name the files the
            // package is expected to contain once extracted.
            string unpackDirectory = Utils.GetSSWorkingFolder() +
                model.Channel.ToString() + ChannelNodeSeparator +
                model.Node.ToString() + ChannelNodeSeparator;
            string fspardefFile = unpackDirectory + ParameterDefinitionFile;
            string parameterFile = unpackDirectory + ParameterFile;
            string FSFUNCSS = unpackDirectory + DriveSafetyFunctionsFile;
            string FSFUNCS_D = unpackDirectory + DriveSafetyFunctionFileDefinition;

            // This dialog is shown directly on the calling thread. In automatic mode it only
            // starts in the configured save location and still needs a user choice.
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.CheckFileExists = true;
            dialog.Filter = ParameterFileFilter;

            if (GlobalInfo.Args.ABStartUpArgs.IsActive)
            {
                dialog.InitialDirectory = GlobalInfo.Args.ABStartUpArgs.ParameterFileSaveLocation;
            }
            result = dialog.ShowDialog();

            // ShowDialog returns bool?; both null and false mean no file was chosen.
            if (result == null || result == false)
            {
                return false;
            }

            IProgressWindow progress = this.progressWindow;
            string processing = localizationProvider.GetTranslation("prcs");
            // The progress window is shown before the worker starts and is closed by
            // RunWorkerCompleted; on failure the error handler also closes it.
            progress.CreateAndShowDialog(processing, System.Windows.Visibility.Hidden, false);

            // success and scriptOk are captured by the worker lambda and read only after the wait
            // loop below has seen the worker finish.
            bool success = true;
            bool? scriptOk = false;

            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerSupportsCancellation = false;

            backgroundWorker.DoWork += (sender, e) =>
            {
                // The step sequence entry is extracted into this memory stream instead of to disk.
                // The stream is closed in finally, after ImportSanityCheck has used it.
                MemoryStream sequencebuffer = new MemoryStream();

                try
                {
                    string filepath = dialog.FileName;
                    using (ZipFile zip = ZipFile.Read(filepath))
                    {
                        // Entries are handled in archive order, and existing files are overwritten
                        // silently. Any entry other than the step sequence whose name resolves
                        // outside the unpack directory throws and aborts the import, while entries
                        // extracted before it stay on disk.
                        foreach (ZipEntry entry in zip)
                        {
                            if (entry.FileName == DStepSequenceFile)
                            {
                                entry.Extract(sequencebuffer);
                            }
                            else
                            {
                                if (!IsInsideDirectory(unpackDirectory, entry.FileName))
                                {
                                    throw new InvalidDataException("Invalid entry in package: " + entry.FileName);
                                }
                                entry.Extract(unpackDirectory, ExtractExistingFileAction.OverwriteSilently);
                            }
                        }
                    }

                    // Steps run in this order: load the safety functions from the two unpacked
                    // function files, then the parameter order from the definition file, then set
                    // the tab title from the package path. Last, run the sanity check on the
                    // sequence buffer, which is empty when the package had no such entry.
                    model.SafetyFunctionsManager.UpdateViewModel(model, FSFUNCSS, FSFUNCS_D);
                    model.UpdateSafetyParametersOrder(fspardefFile);

                    model.UpdateSafetySettingsTabTitle(true, filepath);

                    scriptOk = model.ImportSanityCheck(sequencebuffer);
                }
                catch (System.Exception exception)
                {
                    // The progress window and message box are UI work, so they go through the
                    // dispatcher before the failure flag is set.
                    this.dispatcherProxy.Invoke(() =>
                    {
                        progress.Close();
                        System.Windows.MessageBox.Show(exception.Message, "SafetyConfig Message", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                    });
                    success = false;
                    return;
                }
                finally
                {
                    sequencebuffer.Close();
                }

            };

            backgroundWorker.RunWorkerCompleted += (a, b) =>
            {
                progress.Close();
            };

            backgroundWorker.RunWorkerAsync();

            // Blocks the caller until the worker ends while pumping messages every 10 ms, so the
            // dispatcher calls made by the worker can be handled while the caller waits.
            while (backgroundWorker.IsBusy)
            {
                Thread.Sleep(10);
                pumpMessage.DoEvents();
            }

            if (success != true)
            {
                return false;
            }

            // Parameters are parsed on the calling thread after extraction has finished;
            // exceptions thrown here are not caught and reach the caller.
            ResolveParameters(model, parameterFile);

            if (scriptOk.HasValue || scriptOk != false)
            {
                model.ExecuteSanityCheck(true);
            }

            return true;
        }

        #region Private members

        /// <summary>
        /// Determines whether an entry name resolves to a location inside the
        /// given directory.
        /// </summary>
        /// <param name="directory">The base directory.</param>
        /// <param name="entryName">The entry name.</param>
        /// <returns><c>true</c> if the entry stays inside the directory.</returns>
        private static bool IsInsideDirectory(string directory, string entryName)
        {
            // Both paths are made absolute and the base gets a trailing separator, so a sibling
            // folder such as C:\w\ab does not pass as inside C:\w\a. Example: base C:\w\a with
            // entry ..\x.txt resolves to C:\w\x.txt and fails the prefix test. A rooted entry name
            // replaces the base in Path.Combine and is judged by its own location.
            string baseDirectory = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);
            if (!baseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                baseDirectory += Path.DirectorySeparatorChar;
            }
            string target = Path.GetFullPath(Path.Combine(baseDirectory, entryName));
            // The prefix comparison ignores case.
            return target.StartsWith(baseDirectory, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Updates to version.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="downLoad">if set to <c>true</c> [down load].</param>
        /// <returns></returns>
        private UffSafetyParamVersion UpdateToVersion(
            ISafetySettingsViewModel model, 
            bool downLoad)
        {
            // Date and user on the model are always overwritten with the current time and user
            // name; the version is raised only when downLoad is true.
            model.SafetyFileDateTime = System.DateTime.Now;
            model.User = System.Environment.UserName;
            if (downLoad)
            {
                model.SafetyFileVersion =
                    VersionExtension.IncreaseVersionNumber(model.SafetyFileVersion);
            }

            return new UffSafetyParamVersion(
                0,
                model.SafetyFileDateTime,
                model.SafetyFileVersion,
                model.User);
        }

        /// <summary>
        /// Saves the file.
        /// </summary>
        /// <param name="model">The view-model.</param>
        /// <param name="filename">Name of the file.</param>
        private void SaveFile(ISafetySettingsViewModel model, string filename)
        {
            if (model == null)
            {
                return;
            }
            // The XML is built in memory and written in one step as UTF-16, the same encoding
            // ResolveParameters reads with.
            StringBuilder builderobj = new StringBuilder();

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "\t";

            using (XmlWriter writer = XmlWriter.Create(builderobj, settings))
            {
                // Header order matters: ResolveParameters reads Version, DateTime and User only
                // while it searches for Count, so Count must come last, just before the parameter
                // elements.
                writer.WriteStartElement("Parameters");
                // The first element of the version's digit array is incremented and stored back on
                // the model, so every SaveFile call changes the model's version before it is
                // written.
                byte[] arr = VersionExtension.VersionAsDigits(model.SafetyFileVersion);
                arr[0] += 1;
                model.SafetyFileVersion = VersionExtension.DigitsAsVersion(arr);
                writer.WriteElementString("Version",
                    VersionExtension.VersionAsString(model.SafetyFileVersion));
                // Stored as raw ticks; ResolveParameters turns a positive value back into a
                // DateTime.
                writer.WriteElementString("DateTime",
                    System.DateTime.Now.Ticks.ToString());
                writer.WriteElementString("User", System.Environment.UserName);
                writer.WriteElementString(
                    "Count", Convert.ToString(model.Parameters.Count));
                // Each parameter writes its own element; the Count written above tells
                // ResolveParameters how many to read back.
                foreach (SafetyParameter parameter in model.Parameters)
                {
                    parameter.WriteToXml(writer);
                }
                writer.WriteEndElement();
                writer.Flush();
            }

            File.WriteAllText(
                filename, builderobj.ToString(), System.Text.Encoding.Unicode);
        }

        /// <summary>
        /// Resolves the parameters.
        /// </summary>
        /// <param name="model">The view-model.</param>
        /// <param name="filename">Name of the file.</param>
        private void ResolveParameters(
            ISafetySettingsViewModel model, string filename)
        {
            XmlReader xReader = null;
            string xValue = "";
            string version = "";
            Int64 date = 0;
            int c = -1;
            List<SafetyParameter> parameters = new List<SafetyParameter>();
            XmlNodeType nType;
            string nValue;
            if (model == null)
            {
                return;
            }

            // The file is read whole as UTF-16, and its root must be Parameters, otherwise an
            // exception is thrown.
            xReader = XmlReader.Create(new StringReader(
                File.ReadAllText(filename, System.Text.Encoding.Unicode)));
            xReader.MoveToContent();
            if (xReader.Name != "Parameters")
            {
                throw new Exception("File is not a paramater file");
            }

            // Header values are taken by remembering the last text node and assigning it when the
            // matching end element arrives; any other node type clears it, so an empty element
            // yields an empty string. Read runs before the c == -1 test, so one more node is
            // consumed after the Count end element, and parameter reading starts from there.
            // Without a Count element c stays -1, the loop reads to the end, and the model ends up
            // with an empty parameter list.
            while (xReader.Read() && c == -1)
            {
                nType = xReader.NodeType;
                if (nType == XmlNodeType.Text)
                {
                    xValue = xReader.Value;
                }
                else if (nType == XmlNodeType.EndElement)
                {
                    nValue = xReader.Name;
                    if (nValue == "Version")
                    {
                        version = xValue;
                    }
                    else if (nValue == "Count")
                    {
                        c = Convert.ToInt32(xValue);
                    }
                    else if (nValue == "DateTime")
                    {
                        date = Convert.ToInt64(xValue);
                    }
                    else if (nValue == "User")
                    {
                        // User goes to the model at once, while version and date are checked below
                        // first.
                        model.User = xValue;
                    }
                }
                else
                {
                    xValue = "";
                }
            }

            if (!string.IsNullOrWhiteSpace(version))
            {
                bool isSuccess = true;
                try
                {
                    model.SafetyFileVersion = Convert.ToInt32(version);
                }
                catch
                {
                    isSuccess = false;
                }

                if (!isSuccess)
                {
                    try
                    {
                        string[] parts = version.Split(new char[] { '.' });
                        byte[] digits = new byte[4];
                        for (int i = 0; i <= parts.GetUpperBound(0) && i < 4; i++)
                        {
                            digits[i] = Convert.ToByte(parts[i]);
                        }

                        byte[] reversed = new byte[4];
                        reversed[0] = digits[3];
                        reversed[1] = digits[2];
                        reversed[2] = digits[1];
                        reversed[3] = digits[0];
                        model.SafetyFileVersion = VersionExtension.DigitsAsVersion(reversed);
                    }
                    catch
                    {
                    }
                }
            }

            // A missing or non-positive tick count keeps the model's existing date.
            if (date > 0)
            {
                model.SafetyFileDateTime = new System.DateTime(date);
            }

            // Each of the c parameters must parse; otherwise an exception ends the import and the
            // model's parameter list is not replaced.
            for (int k = 0; k < c; k++)
            {
                SafetyParameter param = new SafetyParameter();
                if (!param.ReadFromXml(xReader))
                {
                    throw new System.Exception("Invalid parameters setting file");
                }

                // The stored value is matched by name against the value-name list; the first match
                // supplies ValueAsObject, and with no match it stays as ReadFromXml left it.
                for (int i = 0; i < param.ValueNameList.Count; i++)
                {
                    if (param.ValueNameList[i].Name == param.Value)
                    {
                        param.ValueAsObject = param.ValueNameList[i].Value;
                        break;
                    }
                }
                parameters.Add(param);
            }

            xReader.Close();

            // The model receives the freshly built list before SelectVisibleParameters is called.
            model.Parameters = parameters;
            model.SelectVisibleParameters();
        }

        /// <summary>
        /// Drives to safety functions test result.
        /// </summary>
        /// <param name="safetyFunctionsManager">The safety functions manager.</param>
        /// <returns></returns>
        private bool DriveSafetyFunctionsTestResult(SafetyFunctionsManager safetyFunctionsManager)
        {
            // Export uses this as a gate: a missing manager, or either stream being null or
            // zero-length, counts as failure, because the package needs both function entries.
            if (safetyFunctionsManager == null)
            {
                return false;
            }
            if (safetyFunctionsManager.FSOSafetyFunctionsStream == null ||
                safetyFunctionsManager.FSOSafetyFunctionsStream.Length == 0)
            {
                return false;
            }
            if (safetyFunctionsManager.DriveSafetyFunctionsStream == null ||
                safetyFunctionsManager.DriveSafetyFunctionsStream.Length == 0)
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
