// Left out of the build: methods moved out of the built piece, another version's code that nothing calls (names this version lacks)
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        void populateLineStyleCombobox()
        {
            string[] nameArray;
            if (_view == null) return;
            _view.ComboLineStyle.Items.Clear();
            nameArray = Enum.GetNames(typeof(System.Drawing.Drawing2D.DashStyle));
            // Stops one short so that Custom, the last DashStyle name, is never offered. The
            // selection handler relies on the list positions equalling the enum values.
            for (int i = 0; i < (nameArray.Length - 1); i++)
            {
                _view.ComboLineStyle.Items.Add(nameArray[i]);
            }
            RgbWtfnwya();
        }

        void populateLineWidthCombobox()
        {
            if (_view == null) return;
            _view.ComboLineWidth.Items.Clear();
            // Offers widths 1 to 5 as text. comboLineWidth_SelectedIndexChanged matches the
            // selected text against these same strings, so both ranges must change together.
            for (int i = 1; i < 6; i++)
            {
                _view.ComboLineWidth.Items.Add(i.ToString());
            }
            DRmWuy9d2J();
        }
    }
}
