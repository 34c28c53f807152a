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

    /// <summary>
    /// Writes the built-in and host prototypes to includePath, which the compiler reads before the
    /// source, then compiles sourceFile with the given options; messages and errors go to
    /// coompilerOutput. Returns 0 on success, else the number of errors.
    /// </summary>
    public int Compile(string sourceFile, string includePath, System.Collections.Generic.List<string> options, ICompilerOutput coompilerOutput)
    {
        CompilerMessages.compilerOut = coompilerOutput;
        BuiltInNatives.WriteToFile(includePath);
        var args = new System.Collections.Generic.List<string> { sourceFile, "-p" + includePath };
        args.AddRange(options);
        return Module1.pc_compile(args.ToArray());
    }

}
