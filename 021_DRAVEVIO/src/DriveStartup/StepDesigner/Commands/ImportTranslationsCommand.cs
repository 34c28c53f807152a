using DRAVEVIO.DriveStartup.Commands;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{

  /// <summary>
  /// Opens the dialog for importing translations.
  /// </summary>
  public partial class ImportTranslationsCommand : Command
  {
    #region Methods

    /// <inheritdoc />
    public override void Execute(object parameter)
    {
      // Opens modally and ignores the dialog result, so the command does nothing further after the
      // dialog closes.
      m_importTranslationsForm.ShowDialog();
    }

    #endregion Methods
  }

}
