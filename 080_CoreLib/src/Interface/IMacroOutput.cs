/*
 * Output sink for a running macro, offering a message box, a single character or a string.
 */
namespace Core.Lib.Interface {
    public interface IMacroOutput {
        void MsgBox(string str);

        void PutChar(char chr);

        void PutStr(string str);
    }
}
