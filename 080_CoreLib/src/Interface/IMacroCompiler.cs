/*
 * Compiles a macro source file with an include path and options into an output sink, returning an
 * int; function prototypes are added through a separate call.
 */
namespace Core.Lib.Interface {
    using System.Collections.Generic;

    public interface IMacroCompiler {
        void AddFunctionPrototypes(string[] prototypes);

        int Compile(string sourceFile, string includePath, List<string> options, ICompilerOutput coompilerOutput);
    }
}
