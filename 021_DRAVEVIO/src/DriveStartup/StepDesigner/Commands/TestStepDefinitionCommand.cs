/*
 * Lets a step designer test the step definition being edited by launching the setup wizard with a
 * package that refers to it. Execute checks that the launcher module is loaded and saves the
 * project when the file is writable. It then looks for a matching .zip or .dscustompackage
 * package, first in the parent of the edited file's folder and then in that folder. When none
 * matches, the user may pick a package, and a numbered copy of it is rewritten to point at the
 * edited file. If the user cancels a choice among definitions, the search ends silently.
 */
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls.Api.Views;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.StepDesigner.Controls;
using DRAVEVIO.Model;
using DRAVEVIO.WizardEngine.Api.Packaging;
using Microsoft.Practices.Prism.Modularity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    public partial class TestStepDefinitionCommand : Command
    {
        /// <summary>
        /// Any exception escaping the steps below is logged and shown to the user instead of
        /// propagating. This includes one rethrown by LaunchDriveStartup or one thrown for a
        /// package without step definitions.
        /// </summary>
        public override void Execute(object parameter)
        {
            LogUsage(parameter);
            try
            {
                if (!IsDriveStartupInstalled())
                {
                    ShowDriveStartupNotInstalledError();
                    return;
                }

                bool deletePackageFile = false;

                string currentFile = projectManager.CurrentFile;
                try
                {
                    // The project is saved only when the helper reports the file writable. A
                    // failing save shows its message and stops before any package search.
                    if (stepDefinitionFileHelper.CanWriteTo(currentFile))
                    {
                        projectManager.SaveProject();
                    }
                }
                catch (Exception ex)
                {
                    uiService.ShowError(ex.Message);
                    return;
                }

                // Find the proper Drive Startup 
                bool IsNoneAssignedMode = false;
                string packagePath;
                string mode;
                // If this returns false with IsNoneAssignedMode set, the user cancelled the step
                // definition choice, so nothing more is asked or shown.
                if (!FindPackagePath(out packagePath, out mode, out IsNoneAssignedMode))
                {
                    if (IsNoneAssignedMode) { return; }

                    // The file dialog is offered only after a Yes. A No, a cancelled dialog, or a
                    // package yielding no definition all end in the not-found error.
                    if (ShowCustomPackageEntryQuestion() && SelectPackageFilePath(out packagePath, out mode))
                    {
                        deletePackageFile = true;
                    }
                    else
                    {
                        ShowPackageNotFoundError();
                        return;
                    }
                }

                LaunchDriveStartup(mode, packagePath, deletePackageFile);
            }
            catch (Exception ex)
            {
                m_loggerManager.LogError(ex);
                uiService.ShowError(ex.Message);
            }
        }

        public bool IsDriveStartupInstalled()
        {
            // Installed means the Prism module catalog lists a module with this exact,
            // case-sensitive name.
            return moduleCatalog.Modules.Any(module => string.Equals(module.ModuleName, "DriveStartupLauncherModule"));
        }

        public void LaunchDriveStartup(string mode, string packagePath, bool deletePackageFile)
        {
            // GetTempFileName gives a fresh unique temp path. It is passed as the working wizard
            // file, together with the display name of the step now shown in navigation.
            string workingWizardFile = fileSystem.Path.GetTempFileName();

            try
            {
                driveStartupLauncher.Launch(mode, packagePath, workingWizardFile, navigationService.CurrentStep.DisplayName);
            }
            catch (Exception ex)
            {
                // The error is logged here and rethrown, so Execute logs it again and shows its
                // message.
                m_loggerManager.LogError(ex);
                throw;
            }
        }

        private bool SelectPackageFilePath(out string packagePath, out string mode)
        {
            packagePath = null;
            mode = null;
            UserTypeDependantFile stepDefinition = null;
            string selectedFile = string.Empty;
            bool isNoneAssignedMode = false;

            using (IOpenFileDialogView openFileDialogView = openFileDialogViewFactory.Create())
            {
                if (openFileDialogView.Show() == DialogResult.OK)
                {
                    selectedFile = openFileDialogView.FileName;
                }
            }

            if (string.IsNullOrEmpty(selectedFile))
            {
                return false;
            }

            // Each package read from the chosen file is cast to DriveStartupPackage. The loop
            // stops at the first definition found, or as soon as the user cancels a choice, which
            // leaves stepDefinition null.
            foreach (IPackage package in packageReader.TryRead(selectedFile))
            {
                stepDefinition = GetStepDefinition((DriveStartupPackage)package, out isNoneAssignedMode);

                if (stepDefinition != null || isNoneAssignedMode) { break; }
            }

            if (stepDefinition == null)
            {
                return false;
            }

            // The mode is the lower-cased first four letters of the enum name:
            // DriveStartupMode.Safe gives "Safe", then "safe". An enum name shorter than four
            // letters would make Substring throw.
            mode = stepDefinition.Mode.ToString().Substring(0, 4).ToLower();
            // The copy is rewritten rather than the selected file, so the chosen package stays
            // unchanged on disk.
            packagePath = CopyPackageFile(selectedFile);
            UpdateStepDefinitionInPackage(packagePath, stepDefinition, projectManager.CurrentFile);

            return true;
        }

        private bool ShowCustomPackageEntryQuestion()
        {
            if (uiService.ShowMessage("No package containing the step definition was found. Do you want to select a package file?", "Package not found", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
            {
                return false;
            }

            return true;
        }

        private void UpdateCanExecute()
        {
            // The command is enabled only while a project is open and a step is selected. The two
            // handlers at the end recompute this when their events are raised.
            CanExecute = projectManager.IsProjectPresent && navigationService.CurrentStep != null;
        }

        private string CopyPackageFile(string packagePath)
        {
            string copyPath = string.Empty;
            int index = 0;

            // Prefixes Copy0_, Copy1_ and so on are tried in the package's folder until a free
            // name is found. For example, for C:\p\pkg.zip with Copy0_pkg.zip present, the result
            // is C:\p\Copy1_pkg.zip.
            do
            {
                copyPath = fileSystem.Path.Combine(fileSystem.Path.GetDirectoryName(packagePath), "Copy" + (index++).ToString() + "_" + Path.GetFileName(packagePath));
            }
            while (fileSystem.File.Exists(copyPath));

            // The package is copied byte for byte; it is loaded by XmlDocument later on.
            fileSystem.File.Copy(packagePath, copyPath);

            return copyPath;
        }

        private void ShowPackageNotFoundError()
        {
            uiService.ShowError("No package containing the step definition was found.");
        }

        private bool IsPackageForFile(string fileBeingEdited, string packageFile, out string mode, out bool isNoneAssignedMode)
        {
            isNoneAssignedMode = false;
            mode = null;

            m_loggerManager.DebugLog("Searching step definition in package: " + packageFile);

            // Step definition paths stored in a package are relative to the package's folder, so
            // each is combined with that folder before comparing.
            string directoryFullPath = fileSystem.FileInfo.FromFileName(packageFile).Directory.FullName;
            IEnumerable<DriveStartupPackage> packages = packageReader.TryRead(packageFile).OfType<DriveStartupPackage>();

            if (!packages.Any())
            {
                return false;
            }

            // This is an exact string match against the project's current file, so a difference in
            // case or an unnormalised path does not match.
            if (!packages.Any(package => fileSystem.Path.Combine(directoryFullPath, package.StepsDefinition.Path) == fileBeingEdited))
            {
                return false;
            }

            // The step definition is taken from the package that holds the edited file; the user
            // may be asked to choose among several definitions.
            UserTypeDependantFile stepDefinition = GetStepDefinition(packages.First(package => fileSystem.Path.Combine(directoryFullPath, package.StepsDefinition.Path) == fileBeingEdited), out isNoneAssignedMode);

            // A cancelled choice returns false with isNoneAssignedMode still true, and the caller
            // uses that to end the whole search.
            if (stepDefinition == null || isNoneAssignedMode)
            {
                return false;
            }

            mode = stepDefinition.Mode.ToString().Substring(0, 4).ToLower();

            return true;
        }

        private string[] GetPackageFilesForPath(string path)
        {
            if (string.IsNullOrEmpty(path) || !fileSystem.Directory.Exists(path)) { return new string[0]; }

            // Only the folder itself is searched, not subfolders, and Union drops duplicate paths.
            return fileSystem.Directory.GetFiles(path, "*.zip", SearchOption.TopDirectoryOnly).Union(fileSystem.Directory.GetFiles(path, "*.dscustompackage", SearchOption.TopDirectoryOnly)).ToArray();
        }

        private UserTypeDependantFile GetStepDefinition(DriveStartupPackage package, out bool isNoneAssignedMode)
        {
            isNoneAssignedMode = false;

            // A package without step definitions raises an exception. The folder search logs it
            // and moves on, while SelectPackageFilePath lets it reach Execute.
            if (!package.ApplicationConfiguration.StepsDefinitions.Any())
            {
                throw new Exception("The package does not contain any step definition.");
            }

            // A Safe-mode definition wins outright. A single definition is taken as is. Only with
            // two or more non-Safe definitions is the user asked to choose.
            UserTypeDependantFile stepDefinition = package.ApplicationConfiguration.StepsDefinitions.FirstOrDefault(x => x.Mode == DriveStartupMode.Safe);
            if (stepDefinition != null)
            {
                return stepDefinition;
            }

            if (package.ApplicationConfiguration.StepsDefinitions.Count() <= 1)
            {
                return package.ApplicationConfiguration.StepsDefinitions[0];
            }

            SelectStepDefinitionForm selectStepDefinitionForm = new SelectStepDefinitionForm(package);
            if (selectStepDefinitionForm.ShowDialog() == DialogResult.OK)
            {
                return selectStepDefinitionForm.SelectedStepDefinition;
            }

            // Closing the form without OK marks the choice as cancelled, not merely as not found.
            isNoneAssignedMode = true;
            return null;
        }

        private void UpdateStepDefinitionInPackage(string packagePath, UserTypeDependantFile stepDefinition, string currentFile)
        {
            XmlDocument document = new XmlDocument();
            // With no resolver set, loading fetches no external DTDs or entities.
            document.XmlResolver = null;
            document.Load(packagePath);

            // The node is matched on the stored relative Path and the full enum name of Mode, such
            // as Mode='Safe', not the four-letter launcher form.
            string xpath = string.Format("//StepsDefinition[@Path='{0}' and @Mode='{1}']", stepDefinition.Path, stepDefinition.Mode);
            XmlNodeList nodes = document.SelectNodes(xpath);

            // Only the first match is changed. Its Path becomes the edited file's path and its
            // FileVersion the project's file version, and the copy is then saved in place.
            nodes[0].Attributes["Path"].Value = currentFile;
            nodes[0].Attributes["FileVersion"].Value = projectManager.FileVersion;

            document.Save(packagePath);
        }

        private void ShowDriveStartupNotInstalledError()
        {
            uiService.ShowError("The setup wizard is not installed.");
        }

        private bool FindPackagePath(out string packagePath, out string mode, out bool IsNoneAssignedMode)
        {
            packagePath = null;
            mode = null;
            IsNoneAssignedMode = false;

            string currentFile = projectManager.CurrentFile;
            // At a drive root Directory.Parent is null, so parentDirectory stays null. The first
            // search then finds no files, and the file's own folder is tried next.
            IDirectoryInfo directory = fileSystem.DirectoryInfo.FromDirectoryName(fileSystem.Path.GetDirectoryName(projectManager.CurrentFile));
            string parentDirectory = null;
            if (directory.Parent != null)
            {
                parentDirectory = directory.Parent.FullName;
            }

            m_loggerManager.LogInformation("Searching package for {0} in {1}", new object[] { currentFile, parentDirectory });
            string[] packageFiles = GetPackageFilesForPath(parentDirectory);
            if (IsPackageFoundCurrently(currentFile, packageFiles, out packagePath, out mode, out IsNoneAssignedMode)) { return true; }

            // A cancelled choice during the parent search stops before the file's own folder is
            // tried.
            if (IsNoneAssignedMode) { return false; }

            m_loggerManager.LogInformation("Searching package for {0} in {1}", new object[] { currentFile, directory });
            packageFiles = GetPackageFilesForPath(directory.FullName);
            if (IsPackageFoundCurrently(currentFile, packageFiles, out packagePath, out mode, out IsNoneAssignedMode)) { return true; }

            return false;
        }

        private bool IsPackageFoundCurrently(string fileBeingEdited, string[] packageFiles, out string packagePath, out string mode, out bool IsNoneAssignedMode)
        {
            packagePath = null;
            mode = null;
            IsNoneAssignedMode = false;

            if (packageFiles.Length == 0)
            {
                return false;
            }

            // Package files are tried in turn. An exception while reading or checking one is
            // logged, and the next file is tried.
            foreach (var file in packageFiles)
            {
                // The flag is reset for each file, so a value left by an earlier file cannot end
                // the loop.
                IsNoneAssignedMode = false;
                try
                {
                    if (IsPackageForFile(fileBeingEdited, file, out mode, out IsNoneAssignedMode))
                    {
                        packagePath = file;
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    m_loggerManager.LogError(ex);
                }

                // A cancelled choice ends the loop at once. IsNoneAssignedMode stays true, so
                // FindPackagePath and Execute stop without offering manual selection.
                if (IsNoneAssignedMode)
                {
                    return false;
                }
            }

            return false;
        }

        private void OnProjectManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateCanExecute();
        }

        private void OnCurrentStepChanged(object sender, EventArgs e)
        {
            UpdateCanExecute();
        }
    }
}
