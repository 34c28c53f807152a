/*
 * Runs an AMX file against an output sink, and offers native extension registration, a running
 * check and an abort.
 */
namespace Core.Lib.Interface {
    public interface IMacroRun {
        void AbortMacro();

        IMacroCoreInterface GetCoreInterface();

        bool IsRunning();

        void RegisterExtensions(IAmxNativeInfo[] nativeList);

        IMacroReturnData Run(string amxFile, IMacroOutput con);
    }
}
