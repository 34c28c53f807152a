using System;
using System.Runtime.CompilerServices;

using Core.CustomWizard.Models;

namespace Core.Modules.DrivesInstalledBase.Models
{
    /// <summary>
    /// Represents a wrapper class for offline report.
    /// </summary>
    public class OfflineReport : IDisposable
    {
        #region Data Members (private)

        /// <summary>
        /// A multi-thread safe singleton instance of
        /// <see cref="OfflineReport"/> object.
        /// </summary>
        private static readonly OfflineReport _Default = new OfflineReport();


        /// <summary>
        /// A bool flag indicates an object has been disposed before or not.
        /// </summary>
        private bool dispposed;

        #endregion


        #region Properties

        /// <summary>
        /// Gets an empty singleton instance of <see cref="OfflineReport"/>
        /// object.
        /// </summary>
        public static OfflineReport Empty
        {
            // Every caller gets the same shared instance, and IsEmpty on it always returns true.
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _Default; }
        }


        /// <summary>
        /// Gets or sets a configuration associated to this report.
        /// </summary>
        public WizardConfiguration Configuration
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get;
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set;
        }


        /// <summary>
        /// Gets or sets a date-time value indicates when this
        /// report has been created.
        /// </summary>
        public DateTime CreationDate
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get;
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set;
        }


        /// <summary>
        /// Gets or sets an offline report data.
        /// </summary>
        public DIBDriveStructure DibData
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get;
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set;
        }


        /// <summary>
        /// Gets or sets path to the file that contains this report.
        /// </summary>
        /// <remarks>
        /// Path can be a relative path with respect to
        /// the local drives DIB data directory.
        /// </remarks>
        public string FilePath
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get;
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set;
        }


        /// <summary>
        /// Gets or sets a date-time value indicates when this
        /// report has been modified.
        /// </summary>
        public DateTime ModifiedDate
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get;
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set;
        }

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="OfflineReport"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public OfflineReport()
        {
            // Data and configuration start at their Empty sentinels; the dates keep DateTime's
            // default value and FilePath stays null until set.
            dispposed     = false;
            DibData       = DIBDriveStructure.Empty;
            Configuration = WizardConfiguration.Empty;
        }

        #endregion


        #region Static Methods (Public)

        /// <summary>
        /// Gets if specified <paramref name="report"/> object is null-or-empty.
        /// </summary>
        /// <param name="report">
        /// The OfflineReport object.
        /// </param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNullOrEmpty(OfflineReport report)
        {
            // A null reference counts as empty, just like the shared Empty instance or a disposed
            // one.
            if (report == null)
            {
                return true;
            }

            return report.IsEmpty();
        }

        #endregion


        #region Methods (Public)

        #region IDisposable

        /// <summary>
        /// Performs application logic associated with freeing, releasing, or
        /// resetting resources.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Dispose()
        {
            Dispose(true);
        }


        #endregion


        /// <summary>
        /// Gets if this object is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsEmpty()
        {
            // Emptiness here depends only on identity and disposal state; a new instance with
            // default data still reports non-empty.
            if (this == _Default)
            {
                return true;
            }

            // After Dispose the report reads as empty, even though FilePath and the dates keep
            // their values.
            if (dispposed)
            {
                return true;
            }

            return false;
        }

        #endregion


        #region Methods (Protected)

        /// <summary>
        /// Frees unmanaged resources and (optionally) managed resources.
        /// </summary>
        /// <param name="disposing">
        /// A bool flag to free managed resources or not.
        /// </param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // A repeated call returns here, so DibData is never disposed twice.
            if (dispposed)
            {
                return;
            }

            if (disposing)
            {
                // The shared Empty structure is never disposed, because other objects still point
                // to it.
                if (!DIBDriveStructure.IsNullOrEmpty(DibData))
                {
                    DibData.Dispose();

                    // DibData is reset only after a real disposal; a report that already held the
                    // Empty structure keeps it.
                    DibData = DIBDriveStructure.Empty;
                }

                // A null configuration stays null; only a non-null one is swapped for the shared
                // Empty sentinel, and it is not disposed.
                if (Configuration != null)
                {
                    Configuration = WizardConfiguration.Empty;
                }
            }

            // The flag is set even when disposing is false, so the report reads as empty
            // afterwards.
            dispposed = true;
        }

        #endregion
    } // OfflineReport class
} // Core.Modules.DrivesInstalledBase.Models namespace
