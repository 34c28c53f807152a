using System;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Controls.Views
{
    /// <summary>
    /// Drop-down editor of the fault logger's filter: one check box per fault type; the fault
    /// types checked make the mask that shows rows.
    /// </summary>
    public class FaultLoggerFilterEditor : UserControl, IComponentTextInitialization
    {
        private readonly CheckedListBox typesList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, FormattingEnabled = true };

        public FaultLoggerFilterEditor()
        {
            foreach (FaultType type in Enum.GetValues(typeof(FaultType)))
                typesList.Items.Add(type, true);
            typesList.Format += OnFormat;
            Controls.Add(typesList);
            Size = new System.Drawing.Size(177, 141);
            InitializeComponentText();
        }

        /// <summary>The fault types checked, together.</summary>
        public virtual FaultType Filter
        {
            get { return (FaultType)typesList.CheckedItems.Cast<FaultType>().Aggregate(0, (mask, type) => mask | (int)type); }
        }

        public virtual void InitializeComponentText()
        {
            typesList.Refresh();
        }

        private void OnFormat(object sender, ListControlConvertEventArgs e)
        {
            e.Value = ((FaultType)e.ListItem).GetEnumLocalizedDisplayName();
        }
    }
}
