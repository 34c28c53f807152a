/*
 * Result of a macro run, made of a return code and a return string.
 */
namespace Core.Lib.Interface {
    public interface IMacroReturnData {
        #region Properties

        ReturnCode Code { get; }

        string ReturnString { get; }
        #endregion Properties
    }
}
