using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions.Extensions;
using Core.Lib.Extensions;
using System.Windows;
using static DRAVEVIO.DriveStartup.Controls.Ploting.PlotExtensions;
using DRAVEVIO.DriveStartup.Controls;
using System.Runtime.CompilerServices;
using System.Windows.Forms.DataVisualization.Charting;

// ReSharper disable once CheckNamespace
namespace DRAVEVIO.DriveStartup.Controls
{
    // ReSharper disable ClassNeverInstantiated.Global
}
