/*
 * Collects the files picked in a report's wizard file-chooser components into a list of zip
 * entries and rejects files of 10485760 bytes or more. PrepareFiles walks every page and calls
 * GenerateFile for each chooser whose value changed. GenerateFile builds an entry through
 * CreateZipManageFile and FileExists, appends it to the shared _files list and rewrites the
 * chooser's Value and OldValue. When a new file replaces an earlier one, a removal entry for the
 * old path is queued ahead of it. Oversized and missing files are reported in message dialogs, and
 * the chooser falls back to its OldValue.
 */
using Core.CustomWizard.Models;
using Core.Lib.Localization;
using Core.Lib.Interface;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.DrivesInstalledBase.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Abstractions;
using System.Windows;

namespace Core.Modules.DrivesInstalledBase.Providers
{
    internal class ManageFileChooserFilesProvider : IManageFileChooserFilesProvider
    {
        /// <summary>
        /// Rebuilt on each PrepareFiles call and returned to the caller as is. GenerateFile appends
        /// to it, so it can only run after PrepareFiles has created the list.
        /// </summary>
        private List<ZipManageFile> _files;
        private IFileSystem fileSystem;
        private LocalizationProvider _localizationProvider;
        private ICustomLogger _logger;
        private IMessageWindowProvider _messageWindowProvider;
        public ManageFileChooserFilesProvider(IFileSystem fileSystem, LocalizationProvider localizationProvider, ICustomLogger logger, IMessageWindowProvider messageWindowProvider)
        {
            this.fileSystem = fileSystem;
            _localizationProvider = localizationProvider;
            _logger = logger;
            _messageWindowProvider = messageWindowProvider;
        }

        #region IManageFileChooserFilesProvider\IDisposable


        /// <summary>
        /// Guards Dispose(bool) so that repeated calls release nothing twice.
        /// </summary>
        private bool disposedValue;
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Returns an empty list when report is null. As a side effect, the report's chooser
        /// components are changed in place.
        /// </summary>
        public List<ZipManageFile> PrepareFiles(OfflineReport report)
        {
            List<string> filesTooBig = new List<string>();
            _files = new List<ZipManageFile>();
            if (report is null)
            {
                return _files;
            }
            foreach (var page in report.Configuration.Pages)
            {
                foreach (var fileChooser in page.Components.OfType<WizardFileChooserConfiguration>())
                {
                    // Empty choosers are skipped, and so are values that contain the
                    // PRODUCT_IMAGE_ICON text.
                    if (string.IsNullOrEmpty(fileChooser.Value) || fileChooser.Value.Contains(Resources.VELNONORWebEnv.PRODUCT_IMAGE_ICON))
                        continue;
                    // A missing file also takes this branch, and GenerateFile then reports it
                    // through FileExists and reverts the chooser. 10485760 is 10 × 1024 × 1024, so
                    // a file of exactly 10 MiB already counts as too big.
                    if (!fileSystem.File.Exists(fileChooser.Value) || fileSystem.FileInfo.FromFileName(fileChooser.Value).Length < 10485760)
                    {
                        // With no previous value this is a first pick, so nothing has to be
                        // removed.
                        if (!string.IsNullOrEmpty(fileChooser.Value) && string.IsNullOrEmpty(fileChooser.OldValue))
                        {
                            GenerateFile(fileChooser, false);
                        }
                        else
                        {
                            // OldValue is non-empty here. If Value still contains it, the pick is
                            // unchanged and no entry is produced; otherwise the old entry is
                            // queued for removal.
                            if(!fileChooser.Value.Contains(fileChooser.OldValue))
                                GenerateFile(fileChooser, true);
                        }
                    }
                    else {
                        // The oversized pick is undone, so the chooser keeps its previous file.
                        filesTooBig.Add(fileChooser.Value);
                        fileChooser.Value = fileChooser.OldValue;
                    }
                }
            }
            if(filesTooBig.Count() > 0)
            {
                ShowPopupFilesTooBig(filesTooBig);
            }
            return _files;
        }

        /// <summary>
        /// Only the message window provider is disposed. The file system and logger references are
        /// just dropped, and the localization provider is kept.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Il container è un servizio passato dall'esterno quindi non compete a questa classe disporlo
                    fileSystem = null;

                    if (_messageWindowProvider != null)
                        ((IDisposable)_messageWindowProvider).Dispose();
                    _messageWindowProvider = null;
                    _logger = null;
                }

                disposedValue = true;
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Strips every occurrence of the PRODUCT_IMAGE_ICON text, so the removal entry names the
        /// plain zip path. A null or empty value yields an empty string.
        /// </summary>
        private static string GetOldValue(object component)
        {
            if (string.IsNullOrEmpty((string)component))
            {
                return string.Empty;
            }
            else
            {
                return ((string)component).Replace(Resources.VELNONORWebEnv.PRODUCT_IMAGE_ICON, string.Empty);
            }
        }

        /// <summary>
        /// When the file is missing, shows a warning dialog whose message ends with the path. Any
        /// exception from the check is logged at debug level and also treated as missing.
        /// </summary>
        private bool FileExists(string value)
        {
            try
            {
                if (fileSystem.File.Exists(value))
                {
                    return true;
                }
                var caption = _localizationProvider.GetTranslation(Resources.Resource_pt_BR.MSG_Warning);
                var message = string.Format(_localizationProvider.GetTranslation(Resources.Resource_pt_BR.MSG_CustomAttachFilesInProjectRootDir));
                _messageWindowProvider.ShowDialog(message + value, caption, MessageBoxButton.OK);
                return false;
            }
            catch(Exception ex) {
                // Ha prodotto errori per qualche file inaspettato
                _logger.Debug("Impossibile controllare il percorso del file.." + ex.ToString());
                return false;
            }
        }

        private ZipManageFile CreateZipManageFile(string value)
        {
            if (string.IsNullOrEmpty((string)value))
            {
                return null;
            }

            if(!FileExists(value))
            {
                return null;
            }

            // For example, "C:\Docs\Sub\a.pdf" gives directory "C:\Docs\Sub", root "C:\", relative
            // "Docs\Sub" and ZipFullFile "Docs\Sub\a.pdf", so the entry keeps the folder layout
            // without the drive.
            var partial = fileSystem.Path.GetDirectoryName(value);
            var root = fileSystem.Path.GetPathRoot(partial);
            var relative = partial.Replace(root, "");
            var filePath = fileSystem.Path.Combine(relative, fileSystem.Path.GetFileName((string)value));

            return new ZipManageFile { ZipFullFile = filePath, ZipStructure = relative, OriginalPath = value, IsToRemove = false };
        }


        private void GenerateFile(WizardFileChooserConfiguration fileChooser, bool remove)
        {
            ZipManageFile file;
            if (fileChooser is null)
                return;

            file = CreateZipManageFile((string)fileChooser.Value);
            // Any failure restores OldValue and adds nothing to _files for this chooser.
            if (file is null || string.IsNullOrEmpty(file.ZipFullFileWithPrefix) || string.IsNullOrEmpty(file.ZipFullFile))
            {
                fileChooser.Value = fileChooser.OldValue;
                return;
            }

            // The removal entry goes into the list ahead of its replacement.
            if(remove && !string.IsNullOrEmpty(fileChooser.Value))
            {
                _files.Add(new ZipManageFile
                {
                    OriginalPath = string.Empty,
                    ZipFullFile = GetOldValue(fileChooser.OldValue),
                    IsToRemove = true,
                });
            }

            _files.Add(file);
            // Value and OldValue get the same text, so a later pass over the same report sees
            // Value containing OldValue and generates no new entry for it.
            fileChooser.Value = file.ZipFullFileWithPrefix;
            fileChooser.OldValue = file.ZipFullFileWithPrefix;
        }

        /// <summary>
        /// A single file is shown under the singular message. Several files are listed one per line
        /// under the plural message, and an empty list shows nothing.
        /// </summary>
        private void ShowPopupFilesTooBig(List<string> filesTooBig)
        {
            if(filesTooBig.Count == 1)
            {
                var message = _localizationProvider.GetTranslation(Resources.Resource_pt_BR.MSG_CustomAttachFileIsTooBig);
                _messageWindowProvider.ShowDialog(message + Environment.NewLine + filesTooBig.FirstOrDefault());
            }
            else if(filesTooBig.Count > 1)
            {
                var message = _localizationProvider.GetTranslation(Resources.Resource_pt_BR.MSG_CustomAttachFilesIsTooBig);
                var listFile = string.Empty;
                filesTooBig.ForEach(x => listFile += Environment.NewLine + x);
                _messageWindowProvider.ShowDialog(message + listFile);
            }

        }

        #endregion
    }
}
