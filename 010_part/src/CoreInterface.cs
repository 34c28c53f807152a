using System;
using System.Linq;

using Core.Lib.Interface;

/// <summary>
/// Provides core functionality for amx natives.
/// </summary>
internal class CoreInterface : IMacroCoreInterface
{

    #region IMacroCoreInterface Members

    /// <summary>
    /// Gets an string from the amx engine.
    /// </summary>
    /// <param name="dest">A pointer to a buffer where the packed string is copied to. May of size 128 bytes.</param>
    /// <param name="source">A pointer to a string in the amx memory where the packed string is located.</param>
    /// <param name="use_wchar">If set to true will convert to a wide string.</param>
    /// <param name="size">The maximum size of the string which should be copied.</param>
    /// <returns></returns>
    public int AmxGetString(nint dest, nint source, int use_wchar, int size)
    {
        unsafe
        {
            // The casts reinterpret the raw pointers; size is cast to unsigned, so a negative
            // value becomes a very large limit.
            return Module1.amx_GetString((sbyte*)dest, (int*)source, use_wchar, (uint)size);
        }
    }

    /// <summary>
    /// Gets the address of values on the native stack.
    /// This can be used to read any values from the amx memory as long as a pointer is provided.
    /// </summary>
    /// <param name="amx">the amx instance must be set to global_amx.</param>
    /// <param name="amx_addr">the amx address which is provided by the native as param.</param>
    /// <param name="phys_addr">the pointer where the value will be stored.</param>
    /// <returns></returns>
    public int AmxGetAddr(nint amx, int amx_addr, nint phys_addr)
    {
        unsafe
        {
            // phys_addr must point to storage for an int pointer, which receives the physical
            // address for amx_addr.
            return Module1.amx_GetAddr((tagAMX*)amx, amx_addr, (int**)phys_addr);
        }
    }

    /// <summary>
    /// Gets the length of the string in the amx memory.
    /// This will not work for non pawn amx scripts because the length is split over multiple cells.
    /// </summary>
    /// <param name="cstring">A pointer to the string. This must be the physical address which can be obtained by using AmxGetAddr</param>
    /// <param name="length">The pointer where the value will be stored.</param>
    /// <returns></returns>
    public int AmxStrLen(nint cstring, nint length)
    {
        unsafe
        {
            // cstring must already be a physical address, so amx addresses need AmxGetAddr first.
            return Module1.amx_StrLen((int*)cstring, (int*)length);
        }
    }

    /// <summary>
    /// Sets a string which is then stored in the amx memory.
    /// </summary>
    /// <param name="dest">A pointer where the string will be stored at.</param>
    /// <param name="source">a c style string which will be converted.</param>
    /// <param name="pack">If set to true then the string will be packed.</param>
    /// <param name="use_wchar">If set to true will convert to a wide string.</param>
    /// <param name="size">the maximum length of the c style string to convert.</param>
    /// <returns></returns>
    public int AmxSetString(nint dest, nint source, int pack, int use_wchar, int size)
    {
        unsafe
        {
            // The native side writes through dest, so that buffer must hold the converted string
            // within the given size.
            return Module1.amx_SetString((int*)dest, (sbyte*)source, pack, use_wchar, (uint)size);
        }

    }

    /// <summary>
    /// Aborts the execution of a macro. The code is still executed but bypassed where possible.
    /// </summary>
    /// <param name="macroName">The name of the macro.</param>
    public void AbortExecution(string macroName)
    {
        // Only the macro name is passed; execution continues but is bypassed where possible rather
        // than stopped at once.
        Module1.abort_execution(macroName);
    }

    /// <summary>
    /// Writes a string to the standard output.
    /// </summary>
    /// <param name="message">The message to print</param>
    public void ErrorMessage(string message)
    {
        // Goes to the shared console sink, so nothing is written when no sink has been set.
        ConsoleOut.PutStr(message);
    }

    #endregion
}
