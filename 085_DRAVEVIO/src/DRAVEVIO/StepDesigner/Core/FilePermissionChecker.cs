/*
 * Decides whether the current Windows user may write a file, by two independent checks. One reads
 * the file's access control list through the injected file system abstraction and weighs only the
 * entries that name the user or one of the user's groups. The other asks whether a code-access
 * write-and-change permission for the path lies within the current application domain's permission
 * set.
 */
using System;
using System.IO.Abstractions;
using System.Linq;
using System.Security;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Security.Principal;
using DRAVEVIO.StepDesigner.Core.Api;

namespace DRAVEVIO.StepDesigner.Core
{
    public class FilePermissionChecker : IFilePermissionChecker
    {
        private readonly IFileSystem _fileSystem;

        public FilePermissionChecker(IFileSystem fileSystem)
        {
            this._fileSystem = fileSystem;
        }

        public bool HasAclPermisssions(string fileName)
        {
            FileSystemAccessRule[] rules;
            try
            {
                // Rules come from both explicit and inherited entries, resolved to security
                // identifiers, so each entry is a FileSystemAccessRule.
                rules =
                    (from object rule in
                        this._fileSystem.File.GetAccessControl(fileName).GetAccessRules(true, true, typeof(SecurityIdentifier))
                    select (FileSystemAccessRule) rule).ToArray();
                // The identity is disposable, so it is scoped to the filtering step; an entry is
                // kept when its identifier is the user's own or a group the principal is in.
                using (var identity = WindowsIdentity.GetCurrent())
                {
                    var principal = new WindowsPrincipal(identity);
                    rules = rules.Where(rule =>
                    {
                        var sid = (SecurityIdentifier) rule.IdentityReference;
                        return sid.Equals(identity.User) || principal.IsInRole(sid);
                    }).ToArray();
                }
            }
            catch
            {
                // Any failure here, such as a file that cannot be read or a rule whose identity is
                // not a security identifier, is reported as no permission instead of an exception.
                return false;
            }

            // A deny beats any allow. HasFlag needs every bit of the composite Write right, so a
            // deny for write data alone does not match here.
            if (rules.Any(rule =>
                rule.AccessControlType == AccessControlType.Deny && rule.FileSystemRights.HasFlag(FileSystemRights.Write)))
                return false;
            // With no applicable allow entry, including an empty list, the answer is false.
            return rules.Any(rule =>
                rule.AccessControlType == AccessControlType.Allow && rule.FileSystemRights.HasFlag(FileSystemRights.Write));
        }

        public bool HasWritePermissions(string fileName)
        {
            FileIOPermissionAccess access = FileIOPermissionAccess.Write;
            FileIOPermission permission = new FileIOPermission(access, AccessControlActions.Change, fileName);
            PermissionSet subset = new PermissionSet(PermissionState.None);
            subset.AddPermission((IPermission) permission);
            if (subset.IsSubsetOf(AppDomain.CurrentDomain.PermissionSet))
                return true;
            return false;
        }
    }
}
