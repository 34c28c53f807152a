/*
 * Exposes the current version and a download link. The asynchronous check returns bool?, which
 * allows a null answer besides true and false.
 */
using System;
using System.Threading.Tasks;

namespace Core.Modules.UpdateCheck
{
    public interface IUpdateChecker
    {
        Version CurrentDCVersion { get; }
        string UpdatePackageDownloadLink { get; }
        Task<bool?> IsNewerVersionAvailableAsync();
    }
}
