/*
 * Natives from RegisterExtensions, which MacroRun.Run registers with the engine after each program
 * load.
 */
using System.Collections.Generic;
using Core.Lib.Interface;

internal class NativeExtensionList
{
    public static List<IAmxNativeInfo> nativeList = new List<IAmxNativeInfo>();
}
