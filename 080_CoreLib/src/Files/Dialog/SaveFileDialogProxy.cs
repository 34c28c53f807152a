/*
 * Wraps a Windows Forms SaveFileDialog behind ISaveFileDialogProxy, passing each property straight
 * through to the inner dialog and returning its DialogResult from ShowDialog. The proxy owns the
 * dialog, which it creates in the constructor and releases in Dispose. After disposal the inner
 * reference is null, so properties and ShowDialog must not be used then.
 */
using System;
using System.Windows.Forms;

namespace Core.Lib.Files.Dialog;

public class SaveFileDialogProxy : ISaveFileDialogProxy, IDisposable
{
    public SaveFileDialogProxy()
    {
        saveFileDialog = new SaveFileDialog();
    }

    public bool CheckFileExists
    {
        get => saveFileDialog.CheckFileExists;
        set => saveFileDialog.CheckFileExists = value;
    }

    public string FileName
    {
        get => saveFileDialog.FileName;
        set => saveFileDialog.FileName = value;
    }

    public string Filter
    {
        get => saveFileDialog.Filter;
        set => saveFileDialog.Filter = value;
    }

    public string InitialDirectory
    {
        get => saveFileDialog.InitialDirectory;
        set => saveFileDialog.InitialDirectory = value;
    }

    public bool OverwritePrompt
    {
        get => saveFileDialog.OverwritePrompt;
        set => saveFileDialog.OverwritePrompt = value;
    }

    public bool RestoreDirectory
    {
        get => saveFileDialog.RestoreDirectory;
        set => saveFileDialog.RestoreDirectory = value;
    }

    public void Dispose()
    {
        Dispose(true);
    }

    public DialogResult ShowDialog()
    {
        return saveFileDialog.ShowDialog();
    }

    /// <summary>
    /// The body runs only once, and later calls return early. Only the disposing path releases the
    /// dialog, and here that call comes from the public Dispose.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (isDisposed)
        {
            return;
        }

        if (disposing && saveFileDialog != null)
        {
            saveFileDialog.Dispose();
            saveFileDialog = null;
        }

        isDisposed = true;
    }

    private bool isDisposed;
    private SaveFileDialog saveFileDialog;
}
