using System.ComponentModel;
using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Common;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger {
    /// <summary>Detailed display of the data logger within one View of type IDataLoggerDialogView.</summary>
    [LocalizedDisplayName("SD.Toolbox.Controls.DsDataLoggerPlot.DisplayName")]
    public class DsDataLoggerPlot : DataLoggerPlot, IDataLoggerDialogView, IMaskControl
    {
        /// <summary>
        /// Does nothing, so no content is removed before a load; callers cannot rely on it to reset
        /// the plot.
        /// </summary>
        public virtual void ClearBeforeLoad() { }

        /// <summary>
        /// The message is ignored and no mask is shown, so the plot stays interactive.
        /// </summary>
        public virtual void Mask(string message) { }

        /// <summary>
        /// Does nothing; safe to call without a preceding Mask.
        /// </summary>
        public virtual void UnMask() { }

        /// <summary>Initializes a new instance of the DsDataLoggerPlot class.</summary>
        public DsDataLoggerPlot() { }
    }
}
