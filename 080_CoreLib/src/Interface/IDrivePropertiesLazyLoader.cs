/*
 * Exposes drive properties such as the engine, board and safety module versions and the logger and
 * trigger counts, all of them read-only, plus the memory chipset type.
 */
namespace Core.Lib.Interface {
    public interface IDrivePropertiesLazyLoader {
        #region Properties

        uint APEngineVersion { get; }

        string ControlBoardType { get; }

        string ControlBoardVersion { get; }

        uint NumberOfLoggers { get; }

        uint NumberOfTriggers { get; }

        uint SafetyModuleVersion { get; }

        #endregion Properties

        #region Public Methods

        MemoryChipsetType GetMemoryChipsetType();

        #endregion Public Methods
    }
}
