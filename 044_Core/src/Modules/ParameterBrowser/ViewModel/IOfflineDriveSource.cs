/*
 * Exposes one read-only drive parameter source for offline drive data.
 */
using Core.Lib.Interface;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    internal interface IOfflineDriveSource
    {
        IDriveParameterSource OfflineDriveParameterSource { get; }
    }
}
