/*
 * Low-level hooks into the macro runtime: aborting a named macro, reporting error messages, and
 * AMX address and string helpers that work on raw IntPtr memory.
 */
namespace Core.Lib.Interface {
    using System;

    public interface IMacroCoreInterface {
        void AbortExecution(string macroName);

        int AmxGetAddr(IntPtr amx, int amx_addr, IntPtr phys_addr);

        int AmxGetString(IntPtr dest, IntPtr source, int use_wchar, int size);

        int AmxSetString(IntPtr dest, IntPtr source, int pack, int use_wchar, int size);

        int AmxStrLen(IntPtr cstring, IntPtr length);

        void ErrorMessage(string message);
    }
}
