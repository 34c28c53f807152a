/*
 * Lets the user browse files on a connected, authenticated drive through the server, collect them
 * in a list, and copy them to a local folder. The drive list comes from the drive service and is
 * reloaded on the dispatcher whenever the service reports an authentication change. Choosing a
 * drive rebuilds a tree from recursive server directory listings, and tree leaves become
 * DriveFileModel entries that are compared by FullPathForUser. Upload runs on a BackgroundWorker
 * behind a progress dialog, records success per file, and reports the outcome in message boxes.
 * The shared errorMsg field keeps only the message from the latest failure.
 */
using log4net;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Core.Utils;
using Core.Lib.Interface;
using Core.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using ProgressBar = System.Windows.Controls.ProgressBar;
using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Threading;
using System.Text.RegularExpressions;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Interaction logic for PSL2LoggerDialog.xaml
    /// </summary>
    public partial class PSL2LoggerDialog : ModalDialogControl
    {

	    #region Constructor

        public PSL2LoggerDialog(IServer server, IDriveService driveService, IDispatcherProxy dispatcher,
            ILocalizationProvider localizationProvider, ICustomLogger logger)
        {
            _server = server;
            _driveService = driveService;
            _dispatcher = dispatcher;
            loc = localizationProvider;
            _logger = logger;
            // Controls must exist before the text setup and LoadDrives run, because the Drives
            // setter writes to DriveList.
            InitializeComponent();
            InitializeComponentText();
            LoadDrives();
            // BtnExit_Click takes this handler off again.
            _driveService.UserAuthenticationStateChanged += _driveService_UserAuthenticationStateChanged;
        }

	    private readonly IDispatcherProxy _dispatcher;
        private readonly IDriveService _driveService;
        
        private readonly ILocalizationProvider loc;
		private readonly ICustomLogger _logger;
		private List<IUiDrive> _drives;
        private readonly IServer _server;
        /// <summary>
        /// Reset at the start of each upload, written by ReadAndWriteFile on the worker thread and
        /// read in the completion handler; each failure overwrites the previous text.
        /// </summary>
        private string errorMsg = string.Empty;
        private IUiDrive _selectedDrive;
        /// <summary>
        /// The setter rebinds DriveList and keeps the earlier selection if the new list still
        /// contains it, otherwise it selects the first drive; an empty list leaves the selection
        /// alone.
        /// </summary>
        public List<IUiDrive> Drives
        {
            get { return _drives; }
            private set
            {
                // Captured before ItemsSource is replaced, because rebinding can drop the current
                // selection.
                IUiDrive currentSelectedDrive = (IUiDrive)DriveList.SelectedItem;
                _drives = value;
                DriveList.ItemsSource = _drives;
                DriveList.DisplayMemberPath = "Name";
				if (_drives.Count > 0)
				{
					if (_drives.Contains(currentSelectedDrive))
						DriveList.SelectedItem = currentSelectedDrive;
					else
						DriveList.SelectedIndex = 0;
				}
            }
        }

        public IUiDrive SelectedDrive
        {
            get { return _selectedDrive; }
            set { _selectedDrive = value; }
        }

        public IServer Server
        {
			get { return _server; }
        }

		#endregion

        private string DRIVE_ROOT_PATH { get { return "/"; } }
        /// <summary>
        /// The trailing slash makes the tree root look like a directory to
        /// TrwFiles_SelectedItemChanged; LoadDirectoryItems spots the root by comparing its header
        /// to this value, and GetModel strips it from collected paths.
        /// </summary>
        private string INFO_NODE_FILE { get { return loc.GetTranslation("$SIDE_LOADER_INFO_NODE_FILE") + "/"; } }
        public void InitializeComponentText()
        {
            BtnExit.Content = loc.GetTranslation("$COMMON_BUTTON_RETURN");
            DialogTitle = loc.GetTranslation("$SIDE_LOADER_DIALOG_HEADER");
            BtnClear.Content = loc.GetTranslation("$COMMON_BUTTON_CLEAR");
            BtnUpload.Content = loc.GetTranslation("$COMMON_BUTTON_UPLOAD");
            DriveList.Text = loc.GetTranslation("$COMMON_LABEL_SELECT_DRIVE");
            txtUploadPath.Text = loc.GetTranslation("$COMMON_LABEL_FILE_UPLOAD_PATH");
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            ListFiles.Items.Clear();
            UploadButtonVisibility();
        }

        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            // Without this, the drive service would keep a reference to the closed dialog and keep
            // calling UpdateDrives on it.
            _driveService.UserAuthenticationStateChanged -= _driveService_UserAuthenticationStateChanged;

            this.Close();
        }

        private void BtnRemove_Click(object sender, RoutedEventArgs e)
        {
            RemoveFiles();
        }

        private void BtnSelect_Click(object sender, RoutedEventArgs e)
        {
            AddFiles();
        }

        private void BtnUpload_Click(object sender, RoutedEventArgs e)
        {
            if (ListFiles.Items.Count < 1)
                return;

            // Indexed in step with listFiles, so entry i reports the outcome for file i.
            bool[] success = new bool[ListFiles.Items.Count];

            errorMsg = string.Empty;
            bool overWriteExistingFiles = false;
            // One answer applies to every file in the batch.
            if (System.Windows.MessageBox.Show(loc.GetTranslation("$SIDE_LOADER_OVERWRITE_EXISTING_FILES"), "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                overWriteExistingFiles = true;

            // With no target folder set, the user must pick one, and cancelling the picker stops
            // the upload before anything is written.
            if (string.IsNullOrEmpty(UploadPath.Text))
            {
                using (FolderBrowserDialog fbd = new FolderBrowserDialog())
                {
                    if (fbd.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    UploadPath.Text = fbd.SelectedPath;
                }
            }

            // The cancel button is offered only when there are at least two files.
            Visibility visibility = Visibility.Visible;
            if (ListFiles.Items.Count < 2)
                visibility = Visibility.Hidden;

            ProgressDialog progressDialog = new ProgressDialog(true, loc);
            progressDialog.Description = loc.GetTranslation("$SIDE_LOADER_UPLOADING_FILES");
            progressDialog.CancelButtonVisibility = visibility;
            progressDialog.ProgressBarVisibility = Visibility.Visible;
            progressDialog.DialogTitle = loc.GetTranslation("$SIDE_LOADER_DIALOG_HEADER");
            progressDialog.CreateCustomWindow();

            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;

            // A single trailing backslash is dropped, so "C:\Out\" becomes "C:\Out"; the worker
            // then appends "/".
            string uploadPath = (UploadPath.Text as string).Trim();
            if (uploadPath.EndsWith(@"\"))
                uploadPath = uploadPath.Substring(0, uploadPath.LastIndexOf(@"\"));

            // The items are copied on the UI thread so the worker never touches the ListFiles
            // control.
            List<DriveFileModel> listFiles = new List<DriveFileModel>();
            foreach (var item in ListFiles.Items)
            {
                DriveFileModel file = item as DriveFileModel;
                listFiles.Add(file);
            }

            bool workerCancelled = false;
            worker.DoWork += (o, eventArgs) =>
            {
                // These character classes turn every character that .NET reports as invalid for
                // file names or paths into "_".
                string invalidFileNameChars = "[" + Regex.Escape(new string(Path.GetInvalidFileNameChars())) + "]";
                string invalidPathChars = "[" + Regex.Escape(new string(Path.GetInvalidPathChars())) + "]";
                for (int i = 0; i < listFiles.Count; i++)
                {
                    success[i] = true;
                    DriveFileModel file = listFiles[i];
                    // Example on Windows, where '/' counts as an invalid file-name character:
                    // uploadPath "C:\Out", DriveName "D1", FilePath "logs/" and FileName "a.txt"
                    // give folder "C:\Out/D1/logs_" and file "a.txt", so nested drive folders
                    // collapse into one local folder name.
                    string fileName = Regex.Replace(file.FileName, invalidFileNameChars, "_");
                    string path = uploadPath;
                    if (!path.EndsWith("/"))
                        path += "/";
                    string driveName = Regex.Replace(file.DriveName, invalidFileNameChars, "_");
                    string filePath = Regex.Replace(file.FilePath, invalidFileNameChars, "_");
                    path = Regex.Replace(path + driveName + "/" + filePath, invalidPathChars, "_");
					// If the folder cannot be created, the file is marked failed and its copy is
					// skipped further down.
					try
					{
						if (!Directory.Exists(path))
							Directory.CreateDirectory(path);
					}
					catch (Exception ex)
					{
						_logger.Warn($"EXTRACTING FILES: An error occurred while creating or accessing a directory. Path: '{path}', Exception: '{ex.Message}'");
						success[i] = false;
					}

	                // Cancellation is checked once per file, before the copy. Later entries keep
	                // their default false, but the completion handler then shows only the
	                // cancelled message.
	                if (worker.CancellationPending)
	                {
	                    break;
	                }

	                if (!success[i]) continue;
					//read and write
					if (!ReadAndWriteFile(file, Path.Combine(path, fileName), overWriteExistingFiles))
						success[i] = false;
                }
            };
            // Always closes the progress window first, then reports either cancellation, full
            // success, or the list of failed files.
            worker.RunWorkerCompleted += (s, ev) =>
            {
                progressDialog.CloseCustomWindow();
                if (workerCancelled)
                {
                    ThreadUtil.ExecuteInUiThread(() => {                         
                        System.Windows.MessageBox.Show(loc.GetTranslation("$SIDE_LOADER_OPERATION_CANCELLED"));
                    }, DispatcherPriority.Normal);
                    return;
                }

                bool errors = false;
                for (int i = 0; i < success.Length; i++)
                {
                    if (!success[i])
                    {
                        errors = true;
                        break;
                    }
                }

                if (!errors)
                {
					ThreadUtil.ExecuteInUiThread(() => {
                        System.Windows.MessageBox.Show(loc.GetTranslation("$SIDE_LOADER_UPLOAD_STATUS_COPIED"));
                    }, DispatcherPriority.Normal);
					return;
                }

                // Failed files are joined with " - " using DriveFileModel.ToString, for example
                // "D1 X/logs/a.txt - D1 X/b.txt".
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < success.Length; i++)
                {
                    if (!success[i])
                    {
                        if (!string.IsNullOrEmpty(sb.ToString()))
                            sb.Append(" - ");
                        sb.Append(listFiles[i]);
                    }
                }

                // Shown before the summary, this box carries only the last error recorded during
                // the run.
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    ThreadUtil.ExecuteInUiThread(() => {
                        System.Windows.MessageBox.Show(errorMsg, loc.GetTranslation("$SIDE_LOADER_WARNING_TITLE"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    }, DispatcherPriority.Normal);
                }

                ThreadUtil.ExecuteInUiThread(() => {
                    System.Windows.MessageBox.Show(loc.GetTranslation("$SIDE_LOADER_SOME_FILES_COPIED") + " - " + sb.ToString(), loc.GetTranslation("$SIDE_LOADER_UPLOAD_STATUS_COPIED"), MessageBoxButton.OK, MessageBoxImage.Hand);
                }, DispatcherPriority.Normal);
            };

            // The flag is set before CancelAsync so the completion handler knows to report a
            // cancel. The worker stops only at its next per-file check.
            progressDialog.CancelProcedure = () =>
            {
                workerCancelled = true;
                progressDialog.CloseCustomWindow();
                worker.CancelAsync();
            };

            ThreadUtil.ExecuteInUiThread(()=> { worker.RunWorkerAsync(); }, DispatcherPriority.Normal);
        }

        private void BtnUploadLocation_Click(object sender, RoutedEventArgs e)
        {
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                if (fbd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                UploadPath.Text = fbd.SelectedPath;
            }
        }

        private void DriveList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The old selection and tree are cleared first, so an out-of-range index leaves an
            // empty tree with no selected drive.
            SelectedDrive = null;
            trwFiles.Items.Clear();

            int selectedIndex = DriveList.SelectedIndex;
            if (selectedIndex < 0 || selectedIndex > Drives.Count)
                return;

            SelectedDrive = Drives[selectedIndex];
            // The root uses INFO_NODE_FILE as its header, and the whole directory tree below it is
            // loaded at once.
            TreeViewItem root = new TreeViewItem();
            root.Header = INFO_NODE_FILE;
            LoadDirectoryItems(string.Empty, root);
            trwFiles.Items.Add(root);
        }

        private void TrwFiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // BtnSelect is enabled only for file leaves, so a double click on a directory adds
            // nothing.
            if (BtnSelect.IsEnabled)
                AddFiles();
        }

        private void TrwFiles_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewItem treeViewItem = e.NewValue as TreeViewItem;
            if (treeViewItem != null)
            {
                string headerPath = treeViewItem.Header as string;
                // Headers ending in '/' are directories, including the root. Any other item can be
                // chosen only if it has no children.
                if (!string.IsNullOrEmpty(headerPath) && headerPath[headerPath.Length - 1] == '/') // Directory only
                {
                    BtnSelect.IsEnabled = false;
                }
                else
                {
                    BtnSelect.IsEnabled = !treeViewItem.HasItems;
                }
            }
            else
            {
                BtnSelect.IsEnabled = false;
            }

        }

        private void UserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                this.RemoveFiles();
            }
        }

        private void ListFilesContextMenu_Loaded(object sender, RoutedEventArgs e)
        {
            menuItemRemoveAllFiles.IsEnabled = ListFiles.Items.Count > 0;

            menuItemRemoveFile.IsEnabled = ListFiles.SelectedItems.Count > 0 ? true : false;
        }

        private void _driveService_UserAuthenticationStateChanged(object sender, Core.Lib.Events.UserAuthenticationStateChangedEventArgs e)
        {
            // UpdateDrives sends the reload to the dispatcher, because the Drives setter touches
            // UI controls.
            UpdateDrives();
        }

        #region Menu commands

        private void MenuItem_RemoveFile(object sender, RoutedEventArgs e)
        {
            RemoveFiles();
            UploadButtonVisibility();
        }

        private void MenuItem_RemoveAllFiles(object sender, RoutedEventArgs e)
        {
            ListFiles.Items.Clear();
            UploadButtonVisibility();
        }

        private void UploadButtonVisibility()
        {
            // A missing list or item collection counts as zero files, which disables upload.
            int filesToBeUploaded = ListFiles?.Items?.Count ?? 0;
            if (filesToBeUploaded > 0)
                BtnUpload.IsEnabled = true;
            else
                BtnUpload.IsEnabled = false;
        }

        #endregion

        #region Help methods

        private void UpdateDrives()
        {
            _dispatcher.Invoke(new Action(LoadDrives));
        }

        private void LoadDrives()
        {
            Drives = _driveService.GetAllConnectedAndAuthenticatedDrives();
        }

        /// <summary>
        /// Identity is FullPathForUser. Equals and GetHashCode both use it, so AddFiles rejects
        /// entries with the same path and Items.Remove matches them by that path.
        /// </summary>
        internal class DriveFileModel
        {
            public DriveFileModel() { }

            public DriveFileModel(IUiDrive drive)
            {
                // With a null drive, the drive-related fields keep their defaults.
                if (drive != null)
                {
                    Drive = drive;
                    Channel = drive.Channel;
                    Node = drive.DriveNode;
                    DriveName = drive.Name;
                }
            }

			public int Channel { get; set; }
            public IUiDrive Drive { get; set; }
            public string DriveName { get; set; }
            public string DrivePath { get; set; }
            public string FileName { get; set; }
            public string FilePath { get; set; }
            public string FullPathForUser { get; set; }
            public Image Image { get; set; }
            public int Node { get; set; }

            public override bool Equals(object obj)
            {
                if (!(obj is DriveFileModel objAsDriveFileModel))
                {
                    // Objects that are not DriveFileModel fall back to the default equality check.
                    return base.Equals(obj);
                }

                return string.Equals(this.FullPathForUser, objAsDriveFileModel.FullPathForUser);
            }

            public override int GetHashCode()
            {
                return FullPathForUser.GetHashCode();
            }

            public override string ToString()
            {
                // The upload failure summary lists files through this string.
                return FullPathForUser;
            }
        }

        /// <summary>
        /// Returns null when no drive is selected. Otherwise it builds the model from the node's
        /// position in the tree.
        /// </summary>
        private DriveFileModel GetModel(TreeViewItem element)
        {
            if (SelectedDrive == null)
                return null;

            DriveFileModel file = new DriveFileModel(SelectedDrive);
            file.FileName = element.Header as string;
            file.FilePath = string.Empty;

            TreeViewItem parent = element.Parent as TreeViewItem;
            // Parent headers are prepended from the bottom up. For root "Info/" > "logs/" >
            // "a.txt", FilePath becomes "Info/logs/" and later "logs/".
            while (parent != null)
            {
                file.FilePath = (parent.Header as string) + file.FilePath;
                parent = parent.Parent as TreeViewItem;
            }

            // This name comes from the server's drive properties, name plus address, while the
            // upload folder uses DriveName from IUiDrive, so the two can differ.
            string driveName = Server.GetDrive(SelectedDrive.Channel, SelectedDrive.DriveNode).Properties.Name + " " + Server.GetDrive(SelectedDrive.Channel, SelectedDrive.DriveNode).Properties.Address;
            driveName = Regex.Replace(driveName, "[" + Regex.Escape(new string(Path.GetInvalidFileNameChars())) + "]", "_");
            file.FilePath = file.FilePath.Replace(INFO_NODE_FILE, string.Empty);
            // With driveName "D1 X", this gives FullPathForUser "D1 X/logs/a.txt" and DrivePath
            // "/logs/a.txt".
            file.FullPathForUser = driveName + "/" + file.FilePath + file.FileName;
            file.DrivePath = DRIVE_ROOT_PATH + file.FilePath + file.FileName;

            return file;
        }

        private void LoadDirectoryItems(string parentPath, TreeViewItem element)
        {
            if (Server == null || SelectedDrive == null)
                return;

            string valueName;
            // The root request names the channel, the node and the root directory. Deeper requests
            // append each directory header to the parent's request, so R, then R + "logs/", then R
            // + "logs/sub/".
            if ((element.Header as string) == INFO_NODE_FILE) // It is the root folder
                valueName = string.Format("_DPL01_\r\n_DRIVE{0}_NODE{1}_DIR:{2}", SelectedDrive.Channel, SelectedDrive.DriveNode, DRIVE_ROOT_PATH);
            else
                valueName = string.Format("{0}{1}", parentPath, element.Header);
            valueName = valueName.Replace(@"\", "\\");

            // Any result that is not a string array ends the listing for this node without error.
            string[] filePaths = _server.ReadValue(valueName) as string[];
            if (filePaths == null)
                return;

            foreach (string filePath in filePaths)
            {
                // The "." and ".." entries are skipped so recursion does not loop back onto the
                // same or the parent directory.
                if (filePath == "." || filePath == "..")
                    continue;

                TreeViewItem child = new TreeViewItem();
                child.Header = filePath;
                // Entries ending in '/' are directories and are filled in recursively before being
                // attached, which loads the full subtree up front.
                if (filePath[filePath.Length - 1] == '/')
                    LoadDirectoryItems(valueName, child);
                element.Items.Add(child);
            }
        }

        private void AddFiles()
        {
            TreeViewItem element = trwFiles.SelectedItem as TreeViewItem;
            // Returns quietly when nothing is selected, no drive is selected, or the file is
            // already in the list.
            if (element == null)
                return;

            DriveFileModel file = GetModel(element);
            if (file == null)
                return;

            foreach (var selected in ListFiles.Items)
            {
                if (file.Equals(selected))
                    return;
            }

            ListFiles.Items.Add(file);
            UploadButtonVisibility();
        }

        private void RemoveFiles()
        {
            // Selected items are copied first because removing them from Items while enumerating
            // SelectedItems would change the collection being walked.
            List<DriveFileModel> files = new List<DriveFileModel>();
            foreach (var item in ListFiles.SelectedItems)
            {
                if (item is DriveFileModel)
                {
                    DriveFileModel driveFile = (DriveFileModel)item;
                    files.Add(driveFile);
                }
            }

            foreach (var file in files)
            {
                ListFiles.Items.Remove(file);
            }
            UploadButtonVisibility();
        }

        /// <summary>
        /// Called on the worker thread. It returns false and sets errorMsg on any failure instead
        /// of throwing.
        /// </summary>
        private bool ReadAndWriteFile(DriveFileModel fileModel, string filePath, bool overWriteExistingFiles)
        {
            string drivePath = fileModel.DrivePath;
            // The leading slash is removed, so "/logs/a.txt" is requested as "logs/a.txt".
            if (drivePath.Length > 0 && drivePath[0] == '/')
                drivePath = drivePath.Remove(0, 1);

            if (File.Exists(filePath))
            {
                // The existing file must be deleted before writing, because the stream below opens
                // with CreateNew, which fails if the file is present.
                if (overWriteExistingFiles)
                {
					try
					{
						File.Delete(filePath);
					}
					catch (Exception e)
					{
						errorMsg = loc.GetTranslation("$SIDE_LOADER_FILE_ACCESS_ERROR") + ": " + e.Message;
						_logger.Error("EXTRACTING FILES: An error occurred while accessing the file. Exception: " + e.Message);
						return false;
					}
                }
                else
                {
                    errorMsg = "EXTRACTING FILES: The file already exists. Path: " + filePath;
                    return false;
                }
            }

            try
            {
                string pathOnDrive = drivePath.Replace(@"\", "\\");
                byte[] binaryData;
                // Only a return value of 0 counts as success. Any other value is reported as an
                // invalid path on the drive.
                if (_server.ReadFile(fileModel.Channel, fileModel.Node, "", pathOnDrive, out binaryData) == 0)
                {
                    using (FileStream fileStream = new FileStream(filePath, FileMode.CreateNew))
                    using (var binaryWriter = new BinaryWriter(fileStream))
                    {
                        // Null data still leaves an empty file at the target path.
                        if (binaryData != null)
                        {
                            for (int i = 0; i < binaryData.Length; ++i)
                            {
                                binaryWriter.Write(binaryData[i]);
                            }
                        }
                    }
                }
                else
                {
                    errorMsg = $"{loc.GetTranslation("$SIDE_LOADER_INVALID_FILE_PATH")}: {drivePath}";
                    _logger.Debug("EXTRACTING FILES: Invalid file path: " + drivePath);
                    return false;
                }
            }
            catch (Exception e)
            {
                errorMsg = $"{loc.GetTranslation("$SIDE_LOADER_EXTRACTION_ERROR")}: {drivePath} - {e.Message}";
                _logger.Debug("EXTRACTING FILES: An error occurred while extracting the file: " + drivePath + " - " + e.Message);
                return false;
            }

            return true;
        }

		#endregion
	}

}
