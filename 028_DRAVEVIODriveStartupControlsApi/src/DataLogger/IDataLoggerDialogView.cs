using DRAVEVIO.DriveStartup.Controls.Api.Plotting;

namespace DRAVEVIO.DriveStartup.Controls.Api.DataLogger
{
    /// <summary>
    /// Maintains view for data logger
    /// </summary>
    /// <seealso cref="DRAVEVIO.DriveStartup.Controls.Api.Plotting.IMaskControl" />
    public interface IDataLoggerDialogView : IMaskControl
    {
        /// <summary>
        /// Clears this instance before load.
        /// </summary>
        void ClearBeforeLoad();
    }
}
