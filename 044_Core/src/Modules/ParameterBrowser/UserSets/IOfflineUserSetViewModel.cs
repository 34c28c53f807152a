using Core.Lib.Interface;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Offline user set view model interface.
    /// </summary>
    public interface IOfflineUserSetViewModel : IBaseUserSetViewModel
    {
        /// <summary>
        /// Sets the parameter source.
        /// </summary>
        /// <param name="driveParameterSource">The parameter source.</param>
        /// <param name="path">The path of the master parameter file.</param>
        void SetParameterSource(IDriveParameterSource driveParameterSource, string path);
    }
}
