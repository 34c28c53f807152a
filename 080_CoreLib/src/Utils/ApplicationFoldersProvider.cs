/*
 * Builds paths for the vendor and composer folders under user documents, public documents, 32-bit
 * program files and common application data. The constructor computes five paths once with
 * Environment.GetFolderPath and caches them in fields. The common application data path is instead
 * rebuilt on every read. Paths are only combined, never created or checked on disk. The public
 * constructor sits alongside a lazily created shared Instance, so separate instances can exist.
 */
using Core.Lib.Interface;

namespace Core.Lib.Utils
{
    using System;
    using System.IO;
    public class ApplicationFoldersProvider : IApplicationFoldersProvider
    {
        /// <summary>
        /// Filled on the first read of Instance and reused after that.
        /// </summary>
        private static ApplicationFoldersProvider _instance;

        private readonly string _composerDocuments;

        private readonly string _selvonixDocuments;

        private readonly string _programFilesX86SelvoNix;

        private readonly string _publicDocumentsComposer;

        private readonly string _publicDocumentsSelvoNix;

        /// <summary>
        /// Folder names as the data directory of the firmware manager uses them
        /// (CommonApplicationData\DriveWare\Composer).
        /// </summary>
        private const string VendorName = "DriveWare";

        /// <summary>
        /// Used alone directly under both documents folders, and beneath VendorName under common
        /// application data.
        /// </summary>
        private readonly string _composerFolderName = "Composer";

        public ApplicationFoldersProvider()
        {
            // Personal is the user's Documents folder, so this gives Documents\DriveWare, and the
            // composer path below gives Documents\Composer.
            _selvonixDocuments = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), VendorName);
            _publicDocumentsSelvoNix = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), VendorName);
            _composerDocuments = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), _composerFolderName);
            _programFilesX86SelvoNix = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), VendorName);
            _publicDocumentsComposer = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), _composerFolderName);
        }

        /// <summary>
        /// The ?? assignment creates the shared instance on the first read and returns the stored
        /// one on later reads.
        /// </summary>
        public static ApplicationFoldersProvider Instance => _instance ?? (_instance = new ApplicationFoldersProvider());

        public string ComposerDocuments => _composerDocuments;

        /// <summary>
        /// Unlike the other paths, this one is not cached, so each read joins three segments again.
        /// </summary>
        public string ComposerCommonApplicationData => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), VendorName, _composerFolderName);

        public string DriveWareDocuments => _selvonixDocuments;

        public string ProgramFilesX86DriveWare => _programFilesX86SelvoNix;

        public string PublicDocumentsComposer => _publicDocumentsComposer;

        public string PublicDocumentsDriveWare => _publicDocumentsSelvoNix;
    }
}
