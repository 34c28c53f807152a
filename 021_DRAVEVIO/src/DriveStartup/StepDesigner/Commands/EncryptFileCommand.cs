using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.StepDesigner.Controls.Forms;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore;
using System;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{

  /// <summary>
  /// Command executing encryption process. User selects the path to be encrypted.
  /// </summary>
  public partial class EncryptFileCommand : Command
  {
    #region Methods

    /// <inheritdoc />
    public override void Execute(object parameter)
    {
      using (FileSelectorForm form = new FileSelectorForm())
      {
        var result = form.ShowDialog();

        // Cancelling or closing the selector encrypts nothing.
        if (result == DialogResult.OK)
        {
          EncryptSelectedPath(form.SelectedPath);
        }
      }
    }

    #endregion Methods

    #region Private Methods

    /// <summary>
    /// Encrypts the selected path using <see cref="FileEncryptionService"/> and shows the result.
    /// </summary>
    /// <param name="path">The path.</param>
    private void EncryptSelectedPath(string path)
    {
      try
      {
        m_loggerManager.LogInformation($"Encrypting {path}");

        // The service's returned text is shown to the user unchanged as the outcome message.
        string result = m_fileEncryptionService.EncryptFile(path);
        UIService.ShowMessage($@"{result}");
      }
      catch (Exception ex)
      {
        // Failures are logged and shown to the user rather than rethrown, so the command never
        // propagates encryption errors.
        m_loggerManager.LogError(ex);
        MessageBox.Show(ex.Message);
      }
    }
    #endregion Private Methods

  }
}
