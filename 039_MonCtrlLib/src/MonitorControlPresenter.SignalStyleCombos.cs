/*
 * Links the view's style controls to the pens of the model's signals. The signal combo lists plain
 * signals first and arithmetic signals after them, so each handler maps the selected index onto
 * one of the two lists. It then changes that pen's dash style, width or color and invalidates the
 * chart to repaint it. The populate methods fill the style, width and color lists, and the color
 * list is owner-drawn with a swatch beside each name. Every event handler returns early once the
 * presenter is disposed or the model is locked.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        public void comboLineStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            int iValues;
            string[] sLS;
            int i;

            if (_view == null) return;
            if (_disposed) return;
            if (_model.IsLocked) return;

            iValues = _view.ComboSignal.SelectedIndex;

            if (iValues < 0)
            {
                return;
            }
            // An index at or past the combined count of both lists names no signal, so nothing is
            // changed.
            if (iValues >= _model.Signals.Count + _model.ArithmeticSignals.Count)
            {
                return;
            }

            // The matching name's position is cast back to DashStyle, which works because
            // Enum.GetNames returns names in value order and DashStyle values start at zero. The
            // last name is left out, just as when the list is filled.
            sLS = Enum.GetNames(typeof(DashStyle));
            for (i = 0; i < (sLS.Length - 1); i++)
            {
                if (sLS[i] == _view.ComboLineStyle.Text)
                {
                    // With 3 signals and 2 arithmetic signals, index 4 is past Signals.Count, so
                    // it addresses ArithmeticSignals[4 - 3], the second one.
                    if (iValues >= _model.Signals.Count)
                    {
                        _model.ArithmeticSignals[iValues - _model.Signals.Count].SignalPen.DashStyle = (DashStyle)i;
                    }
                    else
                    {
                        _model.Signals[iValues].SignalPen.DashStyle = (DashStyle)i;
                    }
                }
            }
            // Repaints the chart so the new pen is used, even when the text matched no name.
            _view.ChartCtrl.Invalidate();
        }

        public void comboLineWidth_SelectedIndexChanged(object sender, EventArgs e)
        {
            int iValues;
            int iCntr;

            if (_view == null) return;
            if (_disposed) return;
            if (_model.IsLocked) return;

            iValues = _view.ComboSignal.SelectedIndex;
            // Widths are matched by their text, so only the values 1 to 5 that
            // populateLineWidthCombobox adds take effect. Any other text leaves the width as it
            // was.
            if (iValues >= 0 & iValues < _model.Signals.Count + _model.ArithmeticSignals.Count)
            {
                for (iCntr = 1; iCntr < 6; iCntr++)
                {
                    if (iCntr.ToString() == _view.ComboLineWidth.Text)
                    {
                        if (iValues >= _model.Signals.Count)
                        {
                            _model.ArithmeticSignals[iValues - _model.Signals.Count].SignalPen.Width = iCntr;
                        }
                        else
                        {
                            _model.Signals[iValues].SignalPen.Width = iCntr;
                        }
                    }
                }
                _view.ChartCtrl.Invalidate();
            }
        }

        void populateLineStyleCombobox()
        {
            string[] nameArray;
            if (_view == null) return;
            _view.ComboLineStyle.Items.Clear();
            nameArray = Enum.GetNames(typeof(System.Drawing.Drawing2D.DashStyle));
            // Uses the same bound as comboLineStyle_SelectedIndexChanged, so each item's list
            // position equals its DashStyle value.
            for (int i = 0; i < (nameArray.Length - 1); i++)
            {
                _view.ComboLineStyle.Items.Add(nameArray[i]);
            }
            RenewDrawingStyle();
        }

        void populateLineWidthCombobox()
        {
            if (_view == null) return;
            _view.ComboLineWidth.Items.Clear();
            for (int i = 1; i < 6; i++)
            {
                _view.ComboLineWidth.Items.Add(i.ToString());
            }
            RenewDrawingWidth();
        }

        /// <summary>
        /// Fills the search box with its three edges in the order SearchData reads the index (035's
        /// same step). Their texts are hidden strings whose ids this version does not show: none given.
        /// </summary>
        void InitializeMenus()
        {
            if (_view == null) return;
            // Sorted is turned off before adding, so the three items keep their insertion order,
            // and index 0 exists when it is selected.
            _view.ComboBoxSearch.Sorted = false;
            _view.ComboBoxSearch.Items.Clear();
            for (int i = 0; i < 3; i++)
                _view.ComboBoxSearch.Items.Add(string.Empty);
            _view.ComboBoxSearch.SelectedIndex = 0;
        }

        void PopulateColorCombobox()
        {
            PropertyInfo[] arrayPI;
            if (_view == null) return;
            // Lists only public static properties declared on Color whose type is Color, so
            // Color.FromName can turn each item's text back into a color.
            arrayPI = typeof(Color).GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.DeclaredOnly);
            foreach (var propertyInfo in arrayPI)
            {
                if (propertyInfo.PropertyType == typeof(Color))
                {
                    _view.ComboColor.Items.Add(propertyInfo.Name);
                }
            }
            // Runs once the list is full, so a matching entry can be selected for the current
            // signal's pen.
            load_color();
        }

        public void comboColor_DrawItem(object sender, DrawItemEventArgs e)
        {
            Graphics g = null;
            Rectangle r;
            string name;
            Brush brush = null;

            if (_disposed) return;
            if (_model.IsLocked) return;

            if (!(e == null))
            {
                g = e.Graphics;
            }
            else
            {
                return;
            }

            r = e.Bounds;
            if (e.Index < 0) return;

            // Each item is drawn from its own text: a swatch filled with the named color, then the
            // name in the model's font.
            name = ((System.Windows.Forms.ComboBox)sender).Items[e.Index].ToString();
            brush = new SolidBrush(Color.FromName(name));
            // The swatch is inset 5 pixels at top and bottom, and its width is r.X + 20, so at X =
            // 0 it is 20 pixels wide. The text starts at r.X + 22.
            g.FillRectangle(brush, r.X, r.Y + 5, r.X + 20, r.Height - 10);
            g.DrawString(name, _model.Font, Brushes.Black, r.X + 22, r.Top);
            brush.Dispose();
        }

        public void comboColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            int iValues;
            string valName;

            if ((_view == null) | _disposed) return;
            if (_model.IsLocked) return;
            iValues = _view.ComboSignal.SelectedIndex;
            if (iValues >= 0 & iValues < _model.Signals.Count + _model.ArithmeticSignals.Count)
            {
                valName = _view.ComboColor.SelectedItem.ToString();
                if (iValues >= _model.Signals.Count)
                {
                    _model.ArithmeticSignals[iValues - _model.Signals.Count].SignalPen.Color = Color.FromName(valName);
                }
                else
                {
                    _model.Signals[iValues].SignalPen.Color = Color.FromName(valName);
                }
                _view.ChartCtrl.Invalidate();
            }
        }

        private void load_color()
        {
            int i;
            Color c;
            Color p;
            if (_view == null) return;
            i = _view.ComboSignal.SelectedIndex;

            if ((i >= 0) & (i < _model.Signals.Count + _model.ArithmeticSignals.Count))
            {
                for (int idx = 0; idx < _view.ComboColor.Items.Count; idx++)
                {
                    // Each item's text is turned back into a color to compare with the signal's
                    // current pen color.
                    c = Color.FromName(_view.ComboColor.Items[idx].ToString());
                    if (i >= _model.Signals.Count)
                    {
                        p = _model.ArithmeticSignals[i - _model.Signals.Count].SignalPen.Color;
                    }
                    else
                    {
                        p = _model.Signals[i].SignalPen.Color;
                    }

                    // Only red, green and blue are compared, so alpha is ignored. The first entry
                    // in list order with matching components is selected, and if none match, the
                    // previous selection stays.
                    if (c.R == p.R && c.G == p.G && c.B == p.B)
                    {
                        _view.ComboColor.SelectedIndex = idx;
                        return;
                    }
                }
            }
        }

        public void comboSignal_TextChanged(object sender, EventArgs e)
        {
            Graphics g;
            Size size;
            if (_view == null) return;
            if (_disposed)
                return;
            if (_model.IsLocked) return;

            // The combo is set to the measured width of its text plus 20 pixels, keeping its
            // height, before the signal panel is refreshed.
            g = _view.ComboSignal.CreateGraphics();
            size = g.MeasureString(_view.ComboSignal.Text, _view.ComboSignal.Font).ToSize();
            _view.ComboSignal.Size = new Size(size.Width + 20, _view.ComboSignal.Height);
            g.Dispose();

            RenewSignalPanel();
        }

        public void comboColor_TextChanged(object sender, EventArgs e)
        {
            Graphics g;
            Size size;
            if ((_view == null) | _disposed) return;
            if (_model.IsLocked) return;

            g = _view.ComboColor.CreateGraphics();
            // The text is measured in the signal combo's font rather than the color combo's own,
            // and 50 pixels are added to the width.
            size = g.MeasureString(_view.ComboColor.Text, _view.ComboSignal.Font).ToSize();
            _view.ComboColor.Size = new Size(size.Width + 50, _view.ComboColor.Height);
            g.Dispose();

            RenewSignalPanel();
        }
    }
}
