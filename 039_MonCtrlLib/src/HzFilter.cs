using System.Collections.Generic;
using System.Windows.Forms;

namespace MonCtrlLib
{
    /// <summary>
    /// The frequency filter choices the monitor offers (Key: the text shown, Value: the filter).
    /// Neither the choices nor the designer part that places their combo box are in the tree: the
    /// list is empty and the combo box is not shown.
    /// </summary>
    internal static class Filter
    {
        internal static readonly Dictionary<string, double> HzFilters = new Dictionary<string, double>();
    }

    public partial class MonitorControl
    {
        internal ComboBox comboBoxHzFilter = new ComboBox();

        // The sync check box this handler belongs to is not in the tree (InitializeComponent builds
        // none): after a key in the signal combos there is nothing to synchronise.
        private void hSync_CheckedChanged()
        {
        }
    }
}
