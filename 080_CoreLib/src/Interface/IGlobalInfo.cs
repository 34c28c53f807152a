/*
 * Exposes the application version, location and program type, all of them read-only.
 */
namespace Core.Lib.Interface {
    using System;

    public interface IGlobalInfo {
        #region Properties

        Version AppVersion { get; }

        string Location { get; }

        ProgramType Program { get; }
        #endregion Properties
    }
}
