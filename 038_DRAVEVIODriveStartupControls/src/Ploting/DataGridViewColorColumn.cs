using System;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    /// <summary>
    /// Grid column whose cells show a signal's colour, bound by DataPropertyName to the colour
    /// field of one data item.
    /// </summary>
    public class DataGridViewColorColumn : DataGridViewColumn
    {
        // The legend's column: one row per item, bound to the item's own colour.
        public DataGridViewColorColumn()
            : base(new DataGridViewColorCell())
        {
            DataPropertyName = Name = nameof(Api.Plotting.DataItem.Color);
            MinimumWidth = CommonDefaults.ColorColumnMidWidth;
        }

        public DataGridViewColorColumn(Api.Plotting.DataItem item)
            : base(new DataGridViewColorCell())
        {
            //give sigal index base on item's index
            DataPropertyName = ColorDataItem.ColumnName(item.Index);
            //name may be used in specify column order
            Name = DataPropertyName;
            // Keeps the colour swatch from being shrunk below the shared default width.
            MinimumWidth = CommonDefaults.ColorColumnMidWidth;
        }
    }
}
