/*
 * Handles the monitor toolbar's stop, reset-zoom, save and open buttons, plus a small integer
 * helper. Each click handler first drops the click when the presenter is disposed or
 * _model.IsLocked is set, then hands off to StopMonitor, ResetZoom, the save dialog or OpenFile. A
 * successful save makes the saved path the only entry of FilesOnMonitor and returns the model to
 * idle. Opening picks a monitor mode and locks the model while loadFile runs. It then resets the
 * view and rebuilds the channel list, toolbar, signal combo and legend before unlocking.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;

using Core.Lib.Extensions;
using Core.Lib.UserControls.MessageWindowServices;

using FormsMessageBox = System.Windows.Forms.MessageBox;

namespace MonCtrlLib

{
  public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
  {
    #region Button Handlers

    public void miniToolboxButtonStopMonitor_Click(object sender, System.EventArgs e)
    {
      // Ignored while _disposed is set or a load is in progress.
      if (!_disposed)
      {
        if (_model.IsLocked)
        {
          return;
        }
      }
      else
      {
        return;
      }
      StopMonitor();
    }

    public void miniToolboxButtonResetZoom_Click(object sender, EventArgs e)
    {
      if (_disposed)
      {
        return;
      }
      if (_model.IsLocked)
      {
        return;
      }
      ResetZoom();
    }

    public void toolboxButtonSave_Click(object sender, EventArgs e)
    {
      if (_view == null)
      {
        return;
      }
      if (_disposed)
      {
        return;
      }
      if (_model.IsLocked)
      {
        return;
      }
      // The click is honoured only while the view shows the save button enabled, so a disabled
      // button cannot start a save.
      if (_view.ToolboxButtonSaveFile.Enabled)
      {
        this.ShowTheSaveFileDialog();
      }
    }

    /// <summary>
    /// Returns true only when the user confirms a non-empty file name and SaveFileWithProgress
    /// reports success; a cancelled dialog or failed save leaves FilesOnMonitor and the monitor
    /// state untouched.
    /// </summary>
    private bool ShowTheSaveFileDialog()
    {
      using (SaveFileDialog saveFileDialog = new SaveFileDialog())
      {
        if (this.ComposerVersion == ComposerVersion.Entry)
          saveFileDialog.Filter = GetLangString("IDS_MONITOR_FOR_MONITOR_FILES");
        else
          saveFileDialog.Filter = GetLangString("IDS_MONITOR_OUTPUT_FILES");
        saveFileDialog.Title = GetLangString("IDS_SAVE_MONITOR_TITLE");
        // The folder remembered by OpenFile seeds the dialog; a null or empty value leaves the
        // dialog's default.
        if (!string.IsNullOrEmpty(_model.FileDirectory))
          saveFileDialog.InitialDirectory = _model.FileDirectory;
        if (saveFileDialog.ShowDialog() != DialogResult.OK)
          return false;
        if (string.IsNullOrEmpty(saveFileDialog.FileName))
          return false;
        bool saved = this.SaveFileWithProgress(saveFileDialog.FileName, 0, 0, 0);
        if (saved)
        {
          this._logger.Info(GetLangString("IDS_FILE_SAVED") ?? "");
          FormsMessageBox.Show(GetLangString("IDS_FILE_SAVED"), GetLangString("IDS_SAVE_MONITOR"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          // The saved file replaces whatever list was on the monitor, and the model goes back to
          // idle.
          this._model.FilesOnMonitor.Clear();
          this._model.FilesOnMonitor.Add(saveFileDialog.FileName);
          this._model.MonitorState = MonitorState.idle;
          this._model.IdleState = true;
        }
        return saved;
      }
    }

    public void toolboxButtonOpen_Click(object sender, EventArgs e)
    {
      if (!_disposed)
      {
        if (_model.IsLocked)
        {
          return;
        }
      }
      else
      {
        return;
      }
      OpenFile();
    }

    private void OpenFile()
    {
      MonitorMode lastMonitorMode;
      MessageBoxResult result;
      if (_view == null)
      {
        return;
      }
      // Like the save handler, the open is refused while the view shows the open button disabled.
      if (!_view.ToolboxButtonOpenFile.Enabled)
      {
        return;
      }
      // A Cancel answer returns before the dialog and also skips the refresh and unlock steps at
      // the end of this method.
      if (ProcessExternalPause(true) == MessageBoxResult.Cancel)
      {
        return;
      }
      using (OpenFileDialog openFileDialog = new OpenFileDialog())
      {
        if (this.ComposerVersion == ComposerVersion.Entry)
          openFileDialog.Filter = GetLangString("IDS_MONITOR_FOR_MONITOR_FILES");
        else
          openFileDialog.Filter = GetLangString("IDS_MON_READ_FILES");
        openFileDialog.Title = GetLangString("IDS_TYPE_TO_OPEN");
        if (!string.IsNullOrEmpty(_model.FileDirectory))
          openFileDialog.InitialDirectory = _model.FileDirectory;
        if (openFileDialog.ShowDialog() == DialogResult.OK)
        {
          // The mode is decided before loading. The Entry composer version, a chosen file with the
          // settings extension, or a first loaded file with that extension each force OnLineData.
          // The keep-or-replace question below is asked only when none of these applies and the
          // model was already in FileData. Example: with FilesOnMonitor holding one settings file
          // and a capture chosen, the mode becomes OnLineData and the new file loads without
          // asking.
          if (this.ComposerVersion == ComposerVersion.Entry)
          {
            _model.MonitorMode = MonitorMode.OnLineData;
          }
          // Compares the last six characters of the path with the settings-file extension.
          if (openFileDialog.FileName.Substring(openFileDialog.FileName.Length - 6, 6) == mon_ctrl50.Constants.MonitorSettingsFileExtension)
          {
            _model.MonitorMode = MonitorMode.OnLineData;
          }
          if (_model.FilesOnMonitor.Count > 0)
          {
            if (_model.FilesOnMonitor[0].Substring(_model.FilesOnMonitor[0].Length - 6, 6) == mon_ctrl50.Constants.MonitorSettingsFileExtension)
            {
              _model.MonitorMode = MonitorMode.OnLineData;
            }
          }

          lastMonitorMode = _model.MonitorMode;
          switch (lastMonitorMode)
          {
            case MonitorMode.FileData:
              // The answer is read back from _messageWindowService.Result on the next line; Cancel
              // abandons the open before anything is locked or loaded.
              _messageWindowService.ShowDialog(DialogType.Question, new DialogConfiguration(GetLangString("IDS_OPEN_CAPTURE"), GetLangString("IDS_USE_PREVIOUS_CAPTURE"), new System.Guid("a593f3b2-0d8f-462d-a577-9cdb30081ecd"), MessageBoxButton.YesNoCancel, null, null, ContentDisplayMethod.Text, null, null, null));
              result = _messageWindowService.Result;

              if (result == MessageBoxResult.Cancel)
                return;

              if (result == MessageBoxResult.Yes)
              {
                // While IsLocked is set, every button handler in this class ignores clicks; it is
                // cleared at the end of this method.
                _model.IsLocked = true;
                // The one reader built (loadFile) replaces the loaded signals; no appending reader stands.
                // On a failed append, clear the display and buffers and fall back to OnLineData so
                // no partial capture stays visible.
                if (!this.loadFile(openFileDialog.FileName))
                {
                  ClearDisplay();
                  ClearBuffers();
                  _model.MonitorMode = MonitorMode.OnLineData;
                  StopMonitoring();
                }
                // Whatever the load outcome, scroll position and both zoom factors return to 0 and
                // 1 before the view is redrawn and the display buffer refilled.
                _view.HScrollBar.Value = 0;
                DialogZoom.ZoomFactorX = 1d;
                DialogZoom.ZoomFactorY = 1d;
                RefreshView();
                FetchDataIntoDisplayBuffer(-1);
                _model.MonitorMode = MonitorMode.FileData;
              }
              else if (result == MessageBoxResult.No)
              {
                // Replacing the capture, so forget the previous file list before loadFile
                // records the new one.
                _model.FilesOnMonitor.Clear();
                _model.IsLocked = true;
                if (!this.loadFile(openFileDialog.FileName))
                {
                  ClearDisplay();
                  RefreshView();
                  ClearBuffers();
                }
                InitLegend(false);
              }
              break;
            // Online and logger modes load the file straight away without asking; a failed load
            // leaves an empty display. Any other mode loads nothing but still reaches the
            // directory update below.
            case MonitorMode.OnLineData:
            case MonitorMode.LoggerData:
              _model.IsLocked = true;
              if (!this.loadFile(openFileDialog.FileName))
              {
                ClearDisplay();
                RefreshView();
                ClearBuffers();
              }
              InitLegend(false);
              break;
          }

          // The chosen folder becomes the initial directory for the next open or save dialog.
          _model.FileDirectory = _fileSystem.Path.GetDirectoryName(openFileDialog.FileName);
          // File info is refreshed only when the mode is still FileData after loading.
          if (_model.MonitorMode == MonitorMode.FileData)
          {
            UpdateFileInfo();
          }
        }
      }

      // Runs on every path that reaches the dialog, including a dialog cancel, so the ranges,
      // toolbar, signal combo and legend are refreshed and IsLocked is always cleared.
      InitChList();
      UpdateToolboxButtons();
      RenewComboBoxSignals();
      OpenLegend(true);
      _model.IsLocked = false;
    }

    #endregion

    #region Utility Functions

    /// <summary>
    /// Calculate the greatest common divisor of
    /// two <c cref = "int" />s; 1 when either is less than 1
    /// </summary>
    /// <param name = "first" >
    /// First integer
    /// </param>
    /// <param name = "second" >
    /// Second integer
    /// </param>
    /// <returns>
    /// Greatest common divisor
    /// </returns>
    private static int GCD(int first, int second)
    {
      // Any value below 1 yields 1, which also keeps the modulo below from dividing by zero.
      if (first < 1 || second < 1)
        return 1;
      // Counts down from the smaller argument to the first value dividing both. For example,
      // GCD(12, 18) starts at 12 and stops at 6, since 12 % 6 and 18 % 6 are both 0. The loop
      // always ends by 1, after at most min(first, second) steps.
      int divisor = first;
      if (divisor > second)
        divisor = second;
      while (first % divisor != 0 || second % divisor != 0)
        divisor--;
      return divisor;
    }

    #endregion

  }
}
