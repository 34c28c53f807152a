/*
 * Gives the natives a static bridge to the engine's AMX helpers. tagAMX is an empty struct used
 * only as an opaque pointer type, and each wrapper passes its pointers on as IntPtr to
 * coreInterface, which must be set before any call.
 */
using Core.Lib.Interface;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit)]
[NativeCppClass]
public struct tagAMX
{
}



internal class MacroCoreFunctions
{
    public static IMacroCoreInterface coreInterface = null;

    public unsafe static int AmxGetString(sbyte* dest, int* source, int use_wchar, int size)
    {
        return coreInterface.AmxGetString((IntPtr)dest, (IntPtr)source, use_wchar, size);
    }

    public unsafe static int AmxGetAddr(tagAMX* amx, int amx_addr, int** phys_addr)
    {
        return coreInterface.AmxGetAddr((IntPtr)amx, amx_addr, (IntPtr)phys_addr);
    }
    public unsafe static int AmxStrLen(int* cstring, int* length)
    {
        return coreInterface.AmxStrLen((IntPtr)cstring, (IntPtr)length);
    }
    public unsafe static int AmxSetString(int* dest, sbyte* source, int pack, int use_wchar, uint size)
    {
        // The unsigned size is cast to int without a check before it is passed on.
        return coreInterface.AmxSetString((IntPtr)dest, (IntPtr)source, pack, use_wchar, (int)size);
    }
    public static void AbortExecution(string macroName)
    {
        coreInterface.AbortExecution(macroName);
    }

    public static void ErrorMessage(string message)
    {
        // Prefixes every message with a fixed error banner before handing it on.
        coreInterface.ErrorMessage("******* ERROR: " + message);
    }
}
