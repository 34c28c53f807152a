using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.StepDesigner.Controls;
using DRAVEVIO.Model;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    /// <summary>
    /// This class will pass the necessary parameter for opening the Package/xml file which will be launched by Drive Startup
    /// </summary>
    public partial class TestStepDefinitionCommand : Command
    {
        /// <summary>
        /// 1. Checks if Drive Startup is installed, otherwise shows a notification
        /// 2. Saves the step definition being edited if it can be written
        /// 3. Looks for a package referencing the step definition next to the project, otherwise lets the user browse for one
        /// 4. Launches Drive Startup with the mode and the package path
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            this.LogUsage(parameter);
            try
            {
                if (!IsDriveStartupInstalled())
                {
                    ShowDriveStartupNotInstalledNotification();
                    return;
                }

                var deletePackageFile = false;
                string mode;
                string packagePath;
                var currentFile = (string)this.projectManager.CurrentFile;

                //save stepdefinition before testing if applicable
                try
                {
                    // Saves only when the file can be written; a read-only step definition is
                    // tested as it is on disk.
                    if (this.stepDefinitionFileHelper.CanWriteTo(currentFile))
                    {
                        this.projectManager.SaveProject();
                    }
                }
                catch (Exception e)
                {
                    // A failed save stops the command, because testing would otherwise run against
                    // stale content.
                    this.uiService.ShowError(e.Message);
                    return;
                }

                var cancelled = false;

                //check if package needs to be selected
                if (!SetPackage(out packagePath, out mode, out cancelled))
                {
                    // A cancelled selection ends the command quietly, without the save prompt or a
                    // failure message.
                    if (cancelled)
                    {
                        return;
                    }

                    // The copy is used only if the user agrees and a step definition is found;
                    // otherwise the same failure message covers both cases.
                    if (PromptUserForPackageSave() && SavePackage(out packagePath, out mode))
                    {
                        // Marks the package as a copy made by this command and passes that on to
                        // the launcher.
                        deletePackageFile = true;
                    }
                    else
                    {
                        ShowPackageBuildFailed();
                        return;
                    }
                }

                LaunchDriveStartup(mode, packagePath, deletePackageFile);
            }
            catch (Exception e)
            {
                m_loggerManager.LogError(e);
                this.uiService.ShowError(e.Message);
            }
        }

        /// <summary>
        /// Checks if the Drive Startup module is loaded
        /// </summary>
        /// <returns>true if Drive Startup is installed</returns>
        public bool IsDriveStartupInstalled()
        {
            return this.moduleCatalog.Modules.Any(x => string.Equals(x.ModuleName, ""));
        }

        /// <summary>
        /// Calls the Drive Startup Api 
        /// </summary>
        /// <param name="mode">Test mode</param>
        /// <param name="packagePath">path of the package</param>
        /// <param name="deletePackageFile">true if package file created initially</param>
        public void LaunchDriveStartup(string mode, string packagePath, bool deletePackageFile)
        {
            // Creates an empty temporary file that the launcher receives as the manifest path.
            var dsManifestFilePath = this.fileSystem.Path.GetTempFileName();
            try
            {
                this.driveStartupLauncher.Launch(mode, packagePath, dsManifestFilePath, this.navigationService.CurrentStep.DisplayName);
            }
            catch (Exception e)
            {
                m_loggerManager.LogError(e);
                // Logged here and rethrown, so Execute also shows the message to the user.
                throw;
            }
        }

        /// <summary>
        /// Lets the user browse for a package, copies it and adds the project to the copy's manifest
        /// </summary>
        /// <param name="packagePath">path of the copied package</param>
        /// <param name="mode">test mode</param>
        /// <returns>true if a step definition was found in the selected package</returns>
        private bool SavePackage(out string packagePath, out string mode)
        {
            packagePath = null;
            mode = null;
            UserTypeDependantFile stepDefinition = null;
            var cancelled = false;
            var dsManifestFile = string.Empty;

            using (var openFileDialog = this.openFileDialogViewFactory.Create())
            {
                if (openFileDialog.Show() == DialogResult.OK)
                {
                    dsManifestFile = openFileDialog.FileName;
                }
            }

            // An empty name means the dialog was dismissed, which counts the same as finding no
            // package.
            if (string.IsNullOrEmpty(dsManifestFile))
            {
                return false;
            }

            // read the ds manifest to acquire the package
            foreach (var package in this.packageSerializer.TryRead(dsManifestFile))
            {
                // Stops at the first package that yields a step definition, or as soon as the user
                // cancels a selection; later packages in the manifest are not looked at.
                stepDefinition = GetStepDefinitionFile((DriveStartupPackage)package, out cancelled);
                if (stepDefinition != null || cancelled)
                {
                    break;
                }
            }

            if (stepDefinition == null)
            {
                return false;
            }

            // Takes the first four characters of the mode's enum name, lowercased, as the launch
            // mode; this throws if the name is shorter than four characters.
            mode = stepDefinition.Mode.ToString().Substring(0, 4).ToLower();
            // The copy is written before the manifest is touched, so the file the user picked is
            // never changed; only the copy gets the project path and version.
            packagePath = CopyPackage(dsManifestFile);
            UpdateDSManifest(packagePath, stepDefinition, (string)this.projectManager.CurrentFile);
            return true;
        }

        /// <summary>
        /// Prompts the user to select a package
        /// </summary>
        /// <returns>true if the user answers yes</returns>
        private bool PromptUserForPackageSave()
        {
            if (this.uiService.ShowMessage(StepDesignerStrings.Question_SaveBeforeTesting, StepDesignerStrings.TestingStepDefinition, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Enables the command if a project is present and a step is selected
        /// </summary>
        private void ConditionsForExecution()
        {
            if (this.projectManager.IsProjectPresent && this.navigationService.CurrentStep != null)
            {
                // Both a project and a selected step are needed, since launching reads the current
                // step's display name.
                this.CanExecute = true;
                return;
            }

            this.CanExecute = false;
        }

        /// <summary>
        /// Copies the package to a file name that does not exist yet in the same folder
        /// </summary>
        /// <param name="packageFile">package selected by the user</param>
        /// <returns>path of the copy</returns>
        private string CopyPackage(string packageFile)
        {
            var copyPath = string.Empty;
            var index = 0;

            do
            {
                // Prefixes the original file name with a running index and keeps counting while a
                // file of that name exists, so an existing file is never overwritten.
                copyPath = this.fileSystem.Path.Combine(this.fileSystem.Path.GetDirectoryName(packageFile), "" + index++ + "" + Path.GetFileName(packageFile));
            }
            while (this.fileSystem.File.Exists(copyPath));

            this.fileSystem.File.Copy(packageFile, copyPath);
            return copyPath;
        }

        /// <summary>
        /// Shows notification to user that no package could be used for testing
        /// </summary>
        private void ShowPackageBuildFailed()
        {
            this.uiService.ShowError(StepDesignerStrings.PackageNotBuilt);
        }

        /// <summary>
        /// Checks whether a package file references the step definition being edited
        /// </summary>
        /// <param name="fileBeingEdited">step definition file of the project</param>
        /// <param name="packageFile">package file to check</param>
        /// <param name="mode">test mode</param>
        /// <param name="cancelled">true if the user cancelled the step definition selection</param>
        /// <returns>true if the package references the step definition</returns>
        private bool TryGetPackageMode(string fileBeingEdited, string packageFile, out string mode, out bool cancelled)
        {
            cancelled = false;
            mode = null;
            m_loggerManager.DebugLog("Checking package " + packageFile);

            var directoryFullPath = this.fileSystem.FileInfo.FromFileName(packageFile).Directory.FullName;
            var packages = this.packageSerializer.TryRead(packageFile).OfType<DriveStartupPackage>();

            if (!packages.Any())
            {
                return false;
            }

            // The package counts only if one of its step definition paths, resolved against the
            // package folder, equals the edited file by exact string comparison; differing case or
            // separators give no match.
            if (!packages.Any(x => this.fileSystem.Path.Combine(directoryFullPath, x.StepsDefinition.Path) == fileBeingEdited))
            {
                return false;
            }

            // The step definition is taken from the package that references the edited file.
            var stepDefinition = GetStepDefinitionFile(packages.First(x => this.fileSystem.Path.Combine(directoryFullPath, x.StepsDefinition.Path) == fileBeingEdited), out cancelled);

            if (stepDefinition == null || cancelled)
            {
                return false;
            }

            // Same four-character lowercased prefix of the enum name as SavePackage uses, so both
            // paths hand the launcher a mode in one form.
            mode = stepDefinition.Mode.ToString().Substring(0, 4).ToLower();
            return true;
        }

        /// <summary>
        /// Gets the package files of a directory
        /// </summary>
        /// <param name="directory">directory to search</param>
        /// <returns>package files found</returns>
        private string[] GetPackageFiles(string directory)
        {
            // A project at a drive root has no parent, so a null directory has to give an empty
            // list rather than an error.
            if (string.IsNullOrEmpty(directory) || !this.fileSystem.Directory.Exists(directory))
            {
                return new string[0];
            }

            // Union removes duplicate paths that both searches return.
            return this.fileSystem.Directory.GetFiles(directory, "", SearchOption.TopDirectoryOnly)
                .Union(this.fileSystem.Directory.GetFiles(directory, "", SearchOption.TopDirectoryOnly))
                .ToArray();
        }

        /// <summary>
        /// Gets the step definition file the user wants to test the package with
        /// </summary>
        /// <param name="package">dspackage selected by the user</param>
        /// <param name="cancelled">true if the user cancelled the selection</param>
        /// <returns>the step definition, or null if cancelled</returns>
        private UserTypeDependantFile GetStepDefinitionFile(DriveStartupPackage package, out bool cancelled)
        {
            cancelled = false;

            if (!package.ApplicationConfiguration.StepsDefinitions.Any())
            {
                // An empty step definition list is an error rather than a miss; inside FindPackage
                // it is logged and the next file is tried.
                throw new Exception("No Test Package found associated to the project!");
            }

            // A step definition in test mode wins outright, so the selection form only appears
            // when none is in test mode and there is more than one.
            var stepDef = package.ApplicationConfiguration.StepsDefinitions.FirstOrDefault(x => x.Mode == DriveStartupMode.Test);
            if (stepDef != null)
            {
                return stepDef;
            }

            if (package.ApplicationConfiguration.StepsDefinitions.Count() <= 1)
            {
                return (UserTypeDependantFile)package.ApplicationConfiguration.StepsDefinitions[0];
            }

            // package contains more than 1 step definition, let the user select one
            var selectStepDef = new SelectStepDefinitionForm(package);
            if (selectStepDef.ShowDialog() == DialogResult.OK)
            {
                return (UserTypeDependantFile)selectStepDef.SelectedStepDefinition;
            }

            // Closing the form without OK counts as a cancel, which callers use to stop searching
            // instead of moving on to the next package or folder.
            cancelled = true;
            return null;
        }

        /// <summary>
        /// Updates the manifest of the package with the project file and its version.
        /// </summary>
        /// <param name="packageFile">DS Manifest file</param>
        /// <param name="stepDefinition">step definition</param>
        /// <param name="projectFile">current project file</param>
        private void UpdateDSManifest(string packageFile, UserTypeDependantFile stepDefinition, string projectFile)
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(packageFile);

            var nodes = string.Format("", stepDefinition.Path, stepDefinition.Mode);
            var rootFiles = xmlDoc.SelectNodes(nodes);
            // Assumes the query matched at least one node; with no match rootFiles[0] is null and
            // the attribute access throws, which Execute catches and shows as an error.
            var stepsDefNode = rootFiles[0].Attributes["name"];
            // Points the manifest entry at the project being edited, so the launched tool tests
            // the current step definition and not the one the package shipped with.
            stepsDefNode.Value = projectFile;

            var currentVersion = rootFiles[0].Attributes["version"];
            // The version written here comes from the project manager, so it matches the project
            // file just saved.
            currentVersion.Value = this.projectManager.FileVersion;
            xmlDoc.Save(packageFile);
        }

        /// <summary>
        /// Shows notification to the user that Drive Startup isn't installed
        /// </summary>
        private void ShowDriveStartupNotInstalledNotification()
        {
            this.uiService.ShowError(StepDesignerStrings.DriveStartupNotInstalledMessage);
        }

        /// <summary>
        /// Looks for a package referencing the project in the parent folder of the project, then in the project folder
        /// </summary>
        /// <param name="packagePath">path of the package</param>
        /// <param name="mode">test mode</param>
        /// <param name="cancelled">true if the user cancelled the step definition selection</param>
        /// <returns>true if package found</returns>
        private bool SetPackage(out string packagePath, out string mode, out bool cancelled)
        {
            packagePath = null;
            mode = null;
            cancelled = false;

            var projectName = (string)this.projectManager.CurrentFile;
            var projectDirectory = this.fileSystem.DirectoryInfo.FromDirectoryName(this.fileSystem.Path.GetDirectoryName(projectName));

            string parentDirectory = null;
            if (projectDirectory.Parent != null)
            {
                parentDirectory = projectDirectory.Parent.FullName;
            }

            m_loggerManager.LogInformation("", new object[] { projectName, parentDirectory });
            var packageFiles = GetPackageFiles(parentDirectory);
            // The parent folder is searched before the project folder, so a matching package one
            // level up is used even if the project folder has one too.
            if (FindPackage(projectName, packageFiles, out packagePath, out mode, out cancelled))
            {
                return true;
            }

            // A cancel during the parent-folder search ends the lookup, and the project folder is
            // not searched.
            if (cancelled)
            {
                return false;
            }

            m_loggerManager.LogInformation("", new object[] { projectName, projectDirectory });
            packageFiles = GetPackageFiles(projectDirectory.FullName);
            if (FindPackage(projectName, packageFiles, out packagePath, out mode, out cancelled))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks the package files for one referencing the project
        /// </summary>
        /// <param name="projectName">step definition file of the project</param>
        /// <param name="packageFiles">package files to check</param>
        /// <param name="packagePath">path of the package found</param>
        /// <param name="mode">test mode</param>
        /// <param name="cancelled">true if the user cancelled the step definition selection</param>
        /// <returns>true if package found</returns>
        private bool FindPackage(string projectName, string[] packageFiles, out string packagePath, out string mode, out bool cancelled)
        {
            packagePath = null;
            mode = null;
            cancelled = false;

            if (packageFiles.Length == 0)
            {
                return false;
            }

            foreach (var packageFile in packageFiles)
            {
                // Reset for each file, so a value left over from an earlier file cannot end the
                // loop.
                cancelled = false;
                try
                {
                    if (TryGetPackageMode(projectName, packageFile, out mode, out cancelled))
                    {
                        packagePath = packageFile;
                        return true;
                    }
                }
                catch (Exception e)
                {
                    // A package that cannot be read or checked is logged and skipped, so one bad
                    // file does not stop the search.
                    m_loggerManager.LogError(e);
                }

                if (cancelled)
                {
                    return false;
                }
            }

            return false;
        }

        private void ProjectManagementService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ConditionsForExecution();
        }

        private void Navigation_StepChanged(object sender, EventArgs e)
        {
            ConditionsForExecution();
        }
    }
}
