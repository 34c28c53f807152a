/*
 * Puts a save-file dialog behind settable properties and a WinForms DialogResult. The proxy is
 * IDisposable, so callers should dispose of it after ShowDialog.
 */
using System;
using System.Windows.Forms;

namespace Core.Lib.Files.Dialog
{
    public interface ISaveFileDialogProxy : IDisposable
    {
        bool CheckFileExists { get; set; }
        string FileName { get; set; }
        string Filter { get; set; }
        string InitialDirectory { get; set; }
        bool OverwritePrompt { get; set; }
        bool RestoreDirectory { get; set; }
        DialogResult ShowDialog();
    }
}
