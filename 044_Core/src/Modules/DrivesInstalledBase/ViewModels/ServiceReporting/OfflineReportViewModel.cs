namespace Core.Modules.DrivesInstalledBase.ViewModels.ServiceReporting
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Core.Modules.DrivesInstalledBase.Models;

    /// <summary>
    /// ViewModel that present an offline report.
    /// </summary>
    public class OfflineReportViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Both dates default to DateTime.MinValue until Create or a caller sets them.
        /// </summary>
        private DateTime creationDate;
        private bool disposed;
        private DateTime modifiedDate;
        private OfflineReport report;
        private string serialNumber;
        private string type;

        /// <summary>
        /// Initializes a new instance of the <see cref="OfflineReportViewModel"/> class.
        /// </summary>
        public OfflineReportViewModel()
        {
            /* Initialize property values / Set default values */
            this.report = OfflineReport.Empty;
            // Type starts as an empty string but SerialNumber stays null until set, so a bound
            // view may receive null for the serial number.
            this.type = string.Empty;
        }

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets creation date and time.
        /// </summary>
        public DateTime CreationDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.creationDate;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Every setter raises PropertyChanged even when the new value equals the old one,
                // so setting a property always refreshes its binding.
                this.creationDate = value;

                // notify user interface that property has changed
                this.OnPropertyChanged(nameof(this.CreationDate));
            }
        }

        /// <summary>
        /// Gets or sets last modified date and time.
        /// </summary>
        public DateTime ModifiedDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.modifiedDate;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.modifiedDate = value;

                // notify user interface that property has changed
                this.OnPropertyChanged(nameof(this.ModifiedDate));
            }
        }

        /// <summary>
        /// Gets or sets actual offline service report.
        /// </summary>
        public OfflineReport Report
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.report;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.report = value;

                // notify user interface that property has changed
                this.OnPropertyChanged(nameof(this.Report));
            }
        }

        /// <summary>
        /// Gets or sets serial number.
        /// </summary>
        public string SerialNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.serialNumber;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.serialNumber = value;

                // notify user interface that property has changed
                this.OnPropertyChanged(nameof(this.SerialNumber));
            }
        }

        /// <summary>
        /// Gets or sets type of drive.
        /// </summary>
        public string Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.type;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.type = value;

                // notify user interface that property has changed
                this.OnPropertyChanged(nameof(this.Type));
            }
        }

        /// <summary>
        /// Create an OfflineReportViewModel from offline service report.
        /// </summary>
        /// <param name="report">OfflineReport source.</param>
        /// <returns>OfflineReportViewModel object.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static OfflineReportViewModel Create(OfflineReport report)
        {
            // Returns null, not an empty view model, when the report is the Empty instance or
            // lacks the configuration, DIB data or drive that the initializer below reads; callers
            // must check for null before adding the result to a list.
            if (report == null || report == OfflineReport.Empty || report.Configuration == null || report.DibData == null || report.DibData.Drive == null)
            {
                return null;
            }

            // Report is assigned last, after the display values taken from it, so a listener
            // reacting to the Report change finds the other properties already filled.
            return new OfflineReportViewModel
            {
                CreationDate = report.CreationDate,
                ModifiedDate = report.ModifiedDate,
                Type = report.Configuration.FileName,
                SerialNumber = report.DibData.Drive.SerialNumber,
                Report = report
            };
        }

        #region IDisposable

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // No finalizer calls Dispose(false), so GC.SuppressFinalize is not needed here.
            this.Dispose(true);
        }

        /// <summary>
        /// Releases the resources used by the view model.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Replacing the report with OfflineReport.Empty rather than null keeps the
                    // Report getter from ever returning null after disposal.
                    this.report = OfflineReport.Empty;
                    // Dropping every subscriber here stops later setter calls from reaching the
                    // screen and releases the references the handlers hold on their owners.
                    this.PropertyChanged = null;
                }

                // Set even when disposing is false, so any further call to Dispose does nothing.
                this.disposed = true;
            }
        }
        #endregion

        /// <summary>
        /// Triggers when property has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call lets setters run with no subscribers, which is the state
            // before binding and after disposal.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
