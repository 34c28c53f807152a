using System;
using System.Runtime.CompilerServices;


using Core.CustomWizard.Models;

namespace Core.Modules.DrivesInstalledBase.Models
{
    /// <summary>
    /// The class implements main input arguments for
    /// Drives Installed Base sender.
    /// </summary>
    public class DibSenderInputArgs : IDisposable, ICloneable
    {
        #region Fields

        /// <summary>
        /// The three reference fields are never null after construction; callers can rely on the
        /// Empty sentinels instead of null checks.
        /// </summary>
        private DIBDriveStructure _Structure;
        private bool _IsDisposed;
        private string _OfflineReportFilePath;
        private WizardConfiguration _Configuration;

        #endregion


        #region Properties

        /// <summary>
        /// Gets configuration object.
        /// </summary>
        public WizardConfiguration Configuration
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _Configuration; }
        }


        /// <summary>
        /// Gets offline report file path.
        /// </summary>
        public string OfflineReportFilePath
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _OfflineReportFilePath; }
        }

        /// <summary>
        /// Gets drive structure to send to XML-server.
        /// </summary>
        public DIBDriveStructure Structure
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _Structure; }
        }

        #endregion


        #region Constructors

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private DibSenderInputArgs()
        {
            // Every field starts at a sentinel so an instance is never null-valued, even before
            // the factory fills it in.
            _OfflineReportFilePath = String.Empty;
            _Structure             = DIBDriveStructure.Empty;
            _Configuration         = WizardConfiguration.Empty;
        }

        #endregion


        #region Static Methods (Public)

        /// <summary>
        /// Gets if specified <paramref name="args"/> object is null-or-empty.
        /// </summary>
        /// <param name="args">
        /// The DibSenderInputArgs object.
        /// </param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNullOrEmpty(DibSenderInputArgs args)
        {
            // A null reference counts as empty, so callers need no separate null check before
            // testing content.
            if (args == null)
            {
                return true;
            }

            return args.IsEmpty();
        }

        /// <summary>
        /// The object factory.
        /// </summary>
        public static class Factory
        {
            #region Methods (Public)

            /// <summary>
            /// Creates a new instance of <see cref="DibSenderInputArgs"/> object.
            /// </summary>
            /// <param name="configuration">
            /// The custom wizard configuration object.
            /// </param>
            /// <param name="structure">
            /// The structure object.
            /// </param>
            /// <param name="offlineReportPath">
            /// Path of the offline report file.
            /// </param>
            /// <returns>
            /// A new instance of <see cref="DibSenderInputArgs"/> object.
            /// </returns>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static DibSenderInputArgs Create(WizardConfiguration configuration,
                                                    DIBDriveStructure structure,
                                                    string offlineReportPath)
            {
                // The constructor is private, so the factory is the only way to build an instance
                // and every instance goes through this normalisation.
                var result = new DibSenderInputArgs();
                
                // Clone configuration and structure.
                result._Structure    = structure?.Clone() as DIBDriveStructure ?? DIBDriveStructure.Empty;
                // The argument is cloned, so later changes to the caller's configuration do not
                // reach this instance; a null argument, or a clone of some other type, falls back
                // to the Empty sentinel.
                result._Configuration = configuration?.Clone() as WizardConfiguration ?? WizardConfiguration.Empty;
                // A null path is stored as an empty string, so the property never returns null.
                result._OfflineReportFilePath = offlineReportPath ?? String.Empty;

                return result;
            }


            /// <summary>
            /// Creates a new instance of <see cref="DibSenderInputArgs"/> object.
            /// </summary>
            /// <param name="configuration">
            /// The custom wizard configuration object.
            /// </param>
            /// <param name="structure">
            /// The structure object.
            /// </param>
            /// <returns>
            /// A new instance of <see cref="DibSenderInputArgs"/> object.
            /// </returns>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static DibSenderInputArgs Create(WizardConfiguration configuration,
                                                    DIBDriveStructure structure)
            {
                // An instance made this way has no offline report path, and the path takes no part
                // in the emptiness test.
                return Create(configuration, structure, String.Empty);
            }

            #endregion // Methods
        } // Factory class

        #endregion


        #region Methods (Public)

        /// <summary>
        /// Gets if this object is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsEmpty()
        {
            // A disposed instance always reports empty, so it is not taken for usable data after
            // its structure has been released.
            if (_IsDisposed)
            {
                return true;
            }

            // The configuration is compared by reference to the shared Empty sentinel, so only
            // that exact instance counts as empty here.
            if (_Configuration == null ||
                _Configuration == WizardConfiguration.Empty)
            {
                return true;
            }

            // The offline report path is not checked; an instance with a configuration and a
            // structure but no path still counts as non-empty.
            if (DIBDriveStructure.IsNullOrEmpty(_Structure))
            {
                return true;
            }

            return false;
        }

        #endregion


        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current <see cref="DibSenderInputArgs"/> instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public object Clone()
        {
            // Use factory to create a new instance of the object using members.
            return Factory.Create(_Configuration, _Structure, _OfflineReportFilePath);
        }

        #endregion


        #region IDisposable Methods

        /// <summary>
        /// Performs application logic associated with freeing, releasing, or
        /// resetting resources.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Dispose()
        {
            // Dispose(bool) is the only teardown path; this class declares no finalizer.
            Dispose(true);
        }


        /// <summary>
        /// Frees unmanaged resources and (optionally) managed resources.
        /// </summary>
        /// <param name="disposing">
        /// A bool flag to free managed resources or not.
        /// </param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // A repeated Dispose returns here, so the structure is never disposed twice.
            if (_IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                // The shared Empty sentinel is skipped so that disposing one instance cannot
                // dispose the structure every other instance points to.
                if (!DIBDriveStructure.IsNullOrEmpty(_Structure))
                {
                    _Structure.Dispose();
                }

                // The field is reset to the sentinel even when nothing was disposed, so no
                // reference to a disposed structure is kept.
                _Structure = DIBDriveStructure.Empty;

                _OfflineReportFilePath = String.Empty;
                _Configuration = WizardConfiguration.Empty;
            }

            // The flag is set last and outside the disposing branch, so a call with false still
            // marks the instance disposed.
            _IsDisposed = true;
        }

        #endregion
    } // DibSenderInputArgs class
} // Core.Modules.DrivesInstalledBase.Models namespace
