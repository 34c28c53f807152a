/*
 * Runs macro scripts. LoadScript loads an AMX file, RegisterExtensions adds native functions,
 * GetPublicFunctionList lists the public functions, and CallMacroFunction calls one by index.
 */
namespace Core.Lib.Interface
{
    public interface IAssistantMacroRun
    {
        void AbortMacro();
        int CallMacroFunction(int functionIndex);
        int ClearEnvironment();
        IMacroCoreInterface GetCoreInterface();
        System.Collections.Generic.List<string> GetPublicFunctionList();
        bool IsRunning();
        int LoadScript(string amxFilename);
        void RegisterExtensions(IAmxNativeInfo[] nativeList);
    }
}
