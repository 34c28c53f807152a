/*
 * Extends the base signal plot measurements so that starting a load also clears the data logger
 * dialog. The base OnLoadBegin runs first, and the dialog is cleared only when m_parent is an
 * IDataLoggerDialogView.
 */
using System.IO.Abstractions;

using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;
using DRAVEVIO.DriveStartup.Controls.Ploting;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger
{
    public class DataLoggerPlotMeasurements : SignalsPlotMeasurements
    {
        public DataLoggerPlotMeasurements(IPlotView plot, ISignalsPlotPathProvider plotPathProvider, IFileSystem fileSystem, IDataLoggerDialogView parent)
            : base(plot, plotPathProvider, fileSystem, parent)
        {
        }

        protected override void OnLoadBegin(string caption)
        {
            {
                base.OnLoadBegin(caption);

                // The as-cast gives null when m_parent does not implement IDataLoggerDialogView,
                // and then ClearBeforeLoad is skipped.
                IDataLoggerDialogView view = m_parent as IDataLoggerDialogView;
                if (view != null)
                    view.ClearBeforeLoad();
            }
        }
    }
}
