using System.Runtime.InteropServices;

using Core.Lib.Interface;

/// <summary>
/// Provides funtionality to start macro native extension
/// </summary>
public class MacroRun : IMacroRun
{
    /// <summary>
    /// Separate from the AssistantMacroRun flag; set while Run runs a macro.
    /// </summary>
    private static bool isRunning = false;

    /// <summary>
    /// Registers native extensions. This must be done before initializing a macro.
    /// </summary>
    /// <param name="nativeList"></param>
    public void RegisterExtensions(IAmxNativeInfo[] nativeList)
    {
        // A null array throws here; duplicates are appended, not merged.
        for (int i = 0; i < nativeList.Length; i++)
        {
            IAmxNativeInfo native = nativeList[i];
            NativeExtensionList.nativeList.Add(native);
        }
    }

    /// <summary>
    /// Gets the core interface.
    /// </summary>
    /// <returns></returns>
    public IMacroCoreInterface GetCoreInterface()
    {
        // Each call returns a fresh instance, since CoreInterface carries no state.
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
    /// Ends the running macro with no macro to go on with.
    /// </summary>
    public void AbortMacro()
    {
        Module1.abort_execution(null);
    }

    /// <summary>
    /// Loads the compiled macro into the engine, registers the natives and runs its main function;
    /// output goes to con. A macro ended by an abort (GotoMacro names the next macro) returns what
    /// the abort left in Return; an engine error is written out and returns Exception.
    /// </summary>
    public IMacroReturnData Run(string amxFile, IMacroOutput con)
    {
        ConsoleOut.console = con;
        Return.returnString = null;
        Return.returnCode = ReturnCode.NoErrors;
        isRunning = true;
        try
        {
            unsafe
            {
                int error = Module1.aux_LoadProgram(Module1.global_amx, amxFile);
                if (error == 0)
                {
                    foreach (IAmxNativeInfo native in NativeExtensionList.nativeList)
                        Module1.amx_Register(Module1.global_amx, native.Name, native.Func);
                    int result;
                    // Index -1 is the program's main entry point.
                    error = Module1.amx_Exec(Module1.global_amx, &result, -1);
                    Module1.aux_FreeProgram(Module1.global_amx);
                }
                if (error != 0 && Return.returnCode == ReturnCode.NoErrors)
                {
                    ConsoleOut.PutStr("Run time error " + error + ": " + Module1.aux_StrError(error) + "\n");
                    Return.returnCode = ReturnCode.Exception;
                }
            }
        }
        finally
        {
            isRunning = false;
        }
        return new ReturnData { returnString = Return.returnString, code = Return.returnCode };
    }
}
