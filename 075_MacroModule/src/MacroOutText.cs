/*
 * Keeps macro output as a string that raises PropertyChanged on every change, alongside a wrapped
 * WPF TextBox. Both Append overloads extend the string through the property setter, so each call
 * raises one notification. Save writes the text box's current contents rather than the stored
 * string, and ScrollToEnd moves the box to its last line.
 */
using System.ComponentModel;
using System.IO;
using System.Windows.Controls;

namespace MacroModule;

/// <summary>
/// WPFのテキストボックスを使ったマクロ出力コンポーネント
/// </summary>
internal class MacroOutText : INotifyPropertyChanged
{
    /// <summary>
    /// マクロ入力テキスト
    /// </summary>
    private readonly TextBox _textBox;

    /// <summary>
    /// 結果描画用テキスト
    /// </summary>
    private string _macroOutputText;

    /// <summary>
    /// 値変更通知
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MacroOutText(TextBox textBox)
    {
        _textBox = textBox;
        _macroOutputText = string.Empty;
    }

    /// <summary>
    /// 結果描画用テキスト
    /// </summary>
    public string MacroOutputText
    {
        get => _macroOutputText;
        set
        {
            _macroOutputText = value;
            OnPropertyChanged(nameof(MacroOutputText));
        }
    }

    /// <summary>
    /// テキスト文字列を出力する文字列を追記する
    /// </summary>
    /// <param name="text">追記する文字列</param>
    public void Append(string text)
    {
        // Assigning through the property rather than the field is what raises the change
        // notification.
        MacroOutputText += text;
    }

    public void Append(char chr)
    {
        MacroOutputText += chr;
    }

    /// <summary>
    /// テキスト出力をファイルに保存する
    /// </summary>
    /// <param name="fileName">ファイル名</param>
    public void Save(string fileName)
    {
        var sb = new System.Text.StringBuilder(_textBox.Text);

        using StreamWriter wr = File.CreateText(fileName);
        // File.CreateText replaces any existing file, and the using declaration disposes the
        // writer at method end, which flushes the text.
        wr.Write(sb.ToString());
    }

    /// <summary>
    /// テキストボックスが下端にくるようスクロールする
    /// </summary>
    public void ScrollToEnd()
    {
        // LineCount is -1 while the box has no valid layout, so scrolling is skipped then.
        if (_textBox.LineCount != -1)
        {
            _textBox.ScrollToEnd();
        }
    }

    /// <summary>
    /// プロパティ変更通知.
    /// </summary>
    /// <param name="name">変更プロパティ.</param>
    protected void OnPropertyChanged(string name)
    {
        // Copying the delegate first means a handler removed after the null check cannot cause a
        // null invocation.
        var handler = PropertyChanged;
        if (handler == null)
        {
            return;
        }

        handler(this, new PropertyChangedEventArgs(name));
    }
}
