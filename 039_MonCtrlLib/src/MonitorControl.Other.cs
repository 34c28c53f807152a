// Left out of the build: the view's event forwarders of another version that nothing subscribes, calling presenter handlers that no piece holds
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl, IMonitorControl
    {
        /// <summary>
        /// Passes the sender and event arguments unchanged to the presenter's handler of the same
        /// name. The view keeps no logic of its own, so any change in behaviour belongs in the
        /// presenter.
        /// </summary>
        private void PanelMiniToolbox_VisibleChanged(object sender, EventArgs e)
        {
            monitorControlPresenter.PanelMiniToolbox_VisibleChanged(sender, e);
        }

        private void PanelToolbox_VisibleChanged(object sender, EventArgs e)
        {
            monitorControlPresenter.PanelToolbox_VisibleChanged(sender, e);
        }

        /// <summary>
        /// The legend's mouse moves and releases both go to the presenter, which gets the raw
        /// MouseEventArgs with their position and buttons.
        /// </summary>
        private void LegendCtrl_MouseMove(object sender, MouseEventArgs e)
        {
            monitorControlPresenter.LegendCtrl_MouseMove(sender, e);
        }

        private void LegendCtrl_MouseUp(object sender, MouseEventArgs e)
        {
            monitorControlPresenter.LegendCtrl_MouseUp(sender, e);
        }

        /// <summary>
        /// The five value text boxes are min, max, alarm low, alarm high and level. Each one
        /// forwards its TextChanged on every keystroke to the matching presenter method. Any
        /// parsing or checking of the typed text happens there.
        /// </summary>
        private void TextBoxMinValue_TextChanged(object sender, EventArgs e)
        {
            monitorControlPresenter.TextBoxMinValue_TextChanged(sender, e);
        }

        private void TextBoxMaxValue_TextChanged(object sender, EventArgs e)
        {
            monitorControlPresenter.TextBoxMaxValue_TextChanged(sender, e);
        }

        private void TextBoxAlarmLow_TextChanged(object sender, EventArgs e)
        {
            monitorControlPresenter.TextBoxAlarmLow_TextChanged(sender, e);
        }

        private void TextBoxAlarmHigh_TextChanged(object sender, EventArgs e)
        {
            monitorControlPresenter.TextBoxAlarmHigh_TextChanged(sender, e);
        }

        private void TextBoxLevel_TextChanged(object sender, EventArgs e)
        {
            monitorControlPresenter.TextBoxLevel_TextChanged(sender, e);
        }

    }
}
