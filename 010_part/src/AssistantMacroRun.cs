using System.Collections.Generic;
using System.Runtime.InteropServices;

using Core.Lib.Interface;

/// <summary>
/// Provides functionality to start macros.
/// </summary>
public class AssistantMacroRun : IAssistantMacroRun
{
    private static bool isRunning = false;

    /// <summary>
    /// Creates a new instance of AssistantMacroRun
    /// </summary>
    /// <param name="console">IMacroOutput instance</param>
    public AssistantMacroRun(IMacroOutput console) 
    {
        // Replaces the static sink for all instances, so the last constructed runner wins.
        ConsoleOut.console = console;
    }

    /// <summary>
    /// Registers native extensions. This must be done before initializing the macro.
    /// </summary>
    /// <param name="nativeList">List of custom natives</param>
    public void RegisterExtensions(IAmxNativeInfo[] nativeList)
    {
        // Appends to the shared static list, so extensions registered by MacroRun also apply here.
        for (int i = 0; i < nativeList.Length; i++)
        {
            IAmxNativeInfo native = nativeList[i];
            NativeExtensionList.nativeList.Add(native);
        }
    }

    /// <summary>
    /// Gets the core interface which provides some common native extensions.
    /// </summary>
    /// <returns></returns>
    public IMacroCoreInterface GetCoreInterface()
    {
        return new CoreInterface();
    }

    /// <summary>
    /// Determines whether a macro is running.
    /// </summary>
    /// <returns>
    ///   <c>True</c> if if a macro is running; otherwise, <c>False</c>.
    /// </returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsRunning()
    {
        return isRunning;
    }

    /// <summary>
    /// Calls a macro function which is stored in the amx program memory.
    /// </summary>
    /// <param name="functionIndex">The function index of the function in the macro.</param>
    /// <returns></returns>
    public int CallMacroFunction(int functionIndex)
    {
        int returnValue = 0;
        unsafe
        {
            // Always runs against the single global_amx instance, so only one loaded program can
            // be called at a time.
            returnValue = Module1.amx_Exec(Module1.global_amx, 0, functionIndex);
        }

        // Return codes 0 and 1 are both reported as success (0); any other value is passed through
        // as an error.
        switch (returnValue)
        {
            case 0:
            case 1:
                return 0;
        }

        return returnValue;
    }

    /// <summary>
    /// Clears the macro environment by freeing the macro data.
    /// </summary>
    /// <returns></returns>
    public int ClearEnvironment()
    {
        unsafe
        {
            // Frees the global program without clearing the pointer, so later calls need a new
            // program loaded first.
            Module1.aux_FreeProgram(Module1.global_amx);
        }
        // Always reports success; no result from the free call is checked.
        return 0;
    }
}
