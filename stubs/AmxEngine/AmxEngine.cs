// Stand-in for the native AMX engine (the abstract machine that runs compiled macros) linked into the
// macro runner (010): no engine here. A program is not loaded, so nothing runs; every call answers
// "no engine", except a missing file, which is reported as such.
using System.IO;

/// <summary>The engine's instance record; opaque to the runner.</summary>
internal struct tagAMX
{
}

internal static unsafe class Module1
{
    private const int NoEngine = -1;
    private const int FileNotFound = -2;

    /// <summary>The one engine instance the runner works on; none here.</summary>
    internal static tagAMX* global_amx;

    internal static int aux_LoadProgram(tagAMX* amx, string fileName) => File.Exists(fileName) ? NoEngine : FileNotFound;

    internal static string aux_StrError(int error) => error == FileNotFound ? "file not found" : "no macro engine";

    internal static int aux_FreeProgram(tagAMX* amx) => NoEngine;

    internal static int amx_Register(tagAMX* amx, string name, System.IntPtr func) => NoEngine;

    internal static int amx_Exec(tagAMX* amx, int* retval, int index) => NoEngine;

    internal static int amx_GetString(sbyte* dest, int* source, int use_wchar, uint size) => NoEngine;

    internal static int amx_GetAddr(tagAMX* amx, int amx_addr, int** phys_addr) => NoEngine;

    internal static int amx_StrLen(int* cstring, int* length) => NoEngine;

    internal static int amx_SetString(int* dest, sbyte* source, int pack, int use_wchar, uint size) => NoEngine;

    /// <summary>Nothing runs, so there is nothing to abort.</summary>
    internal static void abort_execution(string macroName)
    {
    }
}
