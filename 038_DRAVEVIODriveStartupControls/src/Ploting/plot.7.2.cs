using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public partial class Plot : UserControl, ITooltipControl, IPlotView, IComponentTextInitialization
    {
    }
}
