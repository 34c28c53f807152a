/*
 * Decides whether a step definitions file may be written, using the file system abstraction for
 * existence and the read-only flag and the permission checker for rights. A blocked existing file
 * is reported by throwing, never by returning false.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using DRAVEVIO.StepDesigner.Core.Api;

namespace DRAVEVIO.StepDesigner.Core
{
    public class StepDefinitionFileHelper : IStepDefinitionFileHelper
    {
        private readonly IFilePermissionChecker _filePermissionChecker;
        private readonly IFileSystem _fileSystem;

        public StepDefinitionFileHelper(IFileSystem fileSystem, IFilePermissionChecker filePermissionChecker)
        {
            _fileSystem = fileSystem;
            _filePermissionChecker = filePermissionChecker;
        }

        /// <summary>
        /// Checks run cheapest first: read-only flag, then code-access permission, then the ACL;
        /// the || stops at the first failed permission.
        /// </summary>
        public bool CanWriteTo(string fileName)
        {
            var fileInfo = _fileSystem.FileInfo.FromFileName(fileName);
            if (fileInfo.Exists)
            {
                if (fileInfo.IsReadOnly)
                {
                    throw new IOException(
                        string.Format(
                            "Failed to open step definitions because file is in read-only mode, file name \"{0}\"",
                            fileName));
                }
                else if (!_filePermissionChecker.HasWritePermissions(fileName) ||
                         !_filePermissionChecker.HasAclPermisssions(fileName))
                {
                    // Either permission check failing gives this exception, and the message does
                    // not say which one.
                    throw new UnauthorizedAccessException(
                        string.Format("Failed to open step definitions because of insufficent file access, file name \"{0}\"",
                            fileName));
                }

                return true;
            }

            // A file that does not exist yet counts as writable, with no permission check on its
            // folder.
            return true;
        }
    }
}
