using System;
using System.Globalization;
using System.IO;
using System.Windows;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {

        private void Save(StreamWriter c, string resolution)
        {
            string ss;
            int i;

            // Header is two settings lines then a column line whose order matches the per-signal
            // cells written for each row.
            c.Write("$Settings,");
            c.Write(GetLangString("Resolution") + " " + resolution);
            c.WriteLine();
            c.Write(GetLangString("$Timeperiod") + "," + _model.MonitorSettings.SampleInterval.ToString());
            c.WriteLine();
            ss = GetLangString("tTime");
            for (i = 0; i < _model.Signals.Count; i++)
                ss = ss + "," + _model.Signals[i].Name;
            c.Write(ss);
            c.WriteLine();
        }

        public void toolboxAlignSignals_Click(object sender, EventArgs e)
        {
            if (_matchbox == null) return;

            // Alignment is refused during the first drawing, while acquisition runs, or when one
            // is already active.
            if (_firstDrawing) return;
            if ((_model.MonitorState == MonitorState.running)) return;
            if (_model.AlignmentRunning) return;

            _model.AlignmentRunning = true;
            // The second cursor goes one pixel past the chart's right edge; both markers are reset
            // to zero before their times are pushed to the alignment dialog, which is then shown.
            SetSecondCursor(_view.ChartCtrl.Width + 1);
            _model.AlignmentPosition1 = 0;
            _model.AlignmentPosition2 = 0;

            DialogAlignSignals.SetAlignmentPosition1(
                _model.AlignmentPosition1);
            DialogAlignSignals.SetAlignmentPosition2(_model.AlignmentPosition2);
            DialogAlignSignals.Show();
        }

        public void AlignCancelled()
        {
            _model.AlignmentRunning = false;
            DialogAlignSignals.Hide();
        }

        public void SelectAlignmentPosition1()
        {
            _model.AlignmentPosition1 = GetTimeAtPosition(GetFirstCursor());
            DialogAlignSignals.SetAlignmentPosition1(
                _model.AlignmentPosition1);
        }

        public void SelectAlignmentPosition2()
        {
            _model.AlignmentPosition2 = GetTimeAtPosition(GetFirstCursor());
            DialogAlignSignals.SetAlignmentPosition2(_model.AlignmentPosition2);
        }
    }
}
