// Left out of the build: methods moved out of the built piece, another version's code that nothing calls (names this version lacks)
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// <summary>
        /// Reads the search value entered by the user and starts the search on the selected channel
        /// </summary>
        /// <param name="controlIsRunning"></param>
        private void StartSearch(bool controlIsRunning)
        {
            if (_view == null)
            {
                return;
            }

            // Both search buttons stay disabled until the search has run. The validation and
            // closing checks above return without re-enabling them.
            _view.SearchButton.Enabled = false;
            _view.SearchClearButton.Enabled = false;

            double dSearchValue = 0d;
            try
            {
                // A parse failure returns after the error dialog, so the 0 default is never
                // searched for.
                dSearchValue = _view.TextBoxLevel.Text.StringToDouble();
            }
            catch (Exception ex)
            {
                _logger?.Error(GetLangString("invalidNumberFormat") + ": " + ex.Message);
                _messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(GetLangString("invalidNumberFormat"), GetLangString("invalidNumberFormatDetailledTryAgain"), new Guid("E9F57F45-DAD2-4A39-8556-55954D5A0E83")));
                return;
            }

            if (_view.ChannelSelection.Enabled
                && _view.ChannelSelection.SelectedIndex == 0)
            {
                if (controlIsRunning)
                {
                    // Passes one less than the combo box index, so combo index 3 gives 2; the call
                    // to OZhW0Ptcnl below uses the unshifted index.
                    jVjWJfOIMO(_view.ChannelComboBox.SelectedIndex - 1);
                }

                _view.ChannelSelection.SelectedIndex = 1;

                // Only a running monitor is moved to paused; a stopped or already paused monitor
                // keeps its state.
                if (_model.MonitorState == MonitorState.running)
                {
                    _model.MonitorState = MonitorState.paused;
                }

                // DoEvents lets pending messages run, including the pause and selection change
                // above, so the closing and loading flags can change here and are checked again
                // before searching.
                Application.DoEvents();

                if (_disposed)
                {
                    return;
                }

                if (_model.SettingsAreLoading)
                {
                    return;
                }
            }

            OZhW0Ptcnl(_view.ChannelComboBox.SelectedIndex);
            SearchData(controlIsRunning, _view.SearchRun.Checked, dSearchValue, _view.SearchFromStart.Checked);

            _view.SearchButton.Enabled = true;
            _view.SearchClearButton.Enabled = true;
        }

    }
}
