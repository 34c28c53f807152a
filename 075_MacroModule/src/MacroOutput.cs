using System.Windows;
using Core.Lib.Interface;

namespace MacroModule;

/// <summary>
/// WPFウィンドウにログ出力を行う
/// </summary>
internal class MacroOutput : IMacroOutput
{
    /// <summary>
    /// マクロ出力を書き込むテキストボックス
    /// </summary>
    private readonly MacroOutText _macroOutText;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="macroOutText">マクロ出力を書き込むテキストボックスを設定する</param>
    public MacroOutput(MacroOutText macroOutText)
    {
        _macroOutText = macroOutText;
    }

    /// <summary>
    /// メッセージボックスを表示する
    /// </summary>
    /// <param name="str"></param>
    public void MsgBox(string str)
    {
        // The call blocks until the user closes the box, so the macro waits there.
        MessageBox.Show(str);
    }

    /// <summary>
    /// マクロ出力に一文字出力する
    /// </summary>
    /// <param name="chr"></param>
    public void PutChar(char chr)
    {
        // Characters and strings go to the same shared buffer, so output from both methods is kept
        // in call order.
        _macroOutText.Append(chr);
    }

    /// <summary>
    /// マクロ出力に一文字列出力する
    /// </summary>
    /// <param name="str"></param>
    public void PutStr(string str)
    {
        _macroOutText.Append(str);
    }
}
