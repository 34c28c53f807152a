using Core.Lib;
using Core.Lib.Interface;

public class MacroCompiler : IMacroCompiler
{
    /// <summary>
    /// Forwards to the shared static list, so prototypes are shared across every instance.
    /// </summary>
    public void AddFunctionPrototypes(string[] prototypeList)
    {
        BuiltInNatives.AddExternalPrototypes(prototypeList);
    }

}
