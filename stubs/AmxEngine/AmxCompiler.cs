// Stand-in for the native macro compiler linked into 061 (source to AMX program): no compiler here.
// It reports through the compiler's message hook, as the native one does, and fails every compile.
using System.IO;
using System.Runtime.InteropServices;

internal static unsafe class Module1
{
    /// <summary>args: the source file, then the options. Returns the number of errors.</summary>
    internal static int pc_compile(string[] args)
    {
        var text = Marshal.StringToHGlobalAnsi(File.Exists(args[0]) ? "no macro compiler\n" : "cannot read from file: \"" + args[0] + "\"\n");
        CompilerMessages.Error((sbyte*)text);
        Marshal.FreeHGlobal(text);
        return 1;
    }
}
