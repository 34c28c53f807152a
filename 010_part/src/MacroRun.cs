using System.Runtime.InteropServices;

using Core.Lib.Interface;

/// <summary>
/// Provides funtionality to start macro native extension
/// </summary>
public class MacroRun : IMacroRun
{
    /// <summary>
    /// Separate from the AssistantMacroRun flag, and nothing shown ever sets it, so IsRunning
    /// returns false.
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
}
