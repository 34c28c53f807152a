using Core.Lib.Interface;
using System.Runtime.CompilerServices;

namespace MacroModule
{
    /// <summary>
    /// erm鰃licht das 乶verfhren der meldungen an das Makro Vogrlfenster
    /// </summary>
    class CompilerOutput : ICompilerOutput
    {
        /// <summary>
        /// Compiler errors and messages both go to this one window, appended in call order with no
        /// separator or newline added.
        /// </summary>
        private readonly MacroOutText MacroOutput;
        /// <summary>
        /// enth字 den verweis auf das Makro Fenster
        /// </summary>
        /// <param name="macroOutText">sait an das Makro Fenster</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CompilerOutput(MacroOutText macroOutText)
        {
            MacroOutput = macroOutText;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Error(string errorMessage)
        {
            // Errors get no marker of their own, so the caller must put any prefix or line break
            // into the text.
            MacroOutput.MacroOutputText += errorMessage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Message(string message)
        {
            MacroOutput.MacroOutputText += message;
        }
    }
}
