using System;
using System.IO;
using DRAVEVIO.DriveStartup.Parameters;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Services.Parameters
{
    /// <summary>
    /// Basic export file recognize strategy class
    /// </summary>
    public abstract class ExportFileRecognizeStrategy : IExportFileFormatRecognizeStrategy
    {
        /// <summary>
        /// These fields are set only through the protected setters, so a derived strategy must
        /// assign them for RecognizeFileFormat to report its own format and priority.
        /// </summary>
        private IParameterSource _parametersSource;
        private ParametersExportFileFormatEnum _recognizableFormat;
        private ExportFileFormatRecognizeStrategyPriorityEnum _orderingPriority;
        #region Constructor
        /// <summary>
        /// Basic export file recognize strategy class
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExportFileRecognizeStrategy()
        {
        }

        /// <summary>
        /// A strategy that recognizes <paramref name="recognizableFormat"/>, read by <paramref name="parametersSource"/>.
        /// </summary>
        protected ExportFileRecognizeStrategy(ExportFileFormatRecognizeStrategyPriorityEnum orderingPriority, ParametersExportFileFormatEnum recognizableFormat, IParameterSource parametersSource)
        {
            _orderingPriority = orderingPriority;
            _recognizableFormat = recognizableFormat;
            _parametersSource = parametersSource;
        }
        #endregion
        #region Private properties and methods


        /// <summary>
        /// Export file format recognized by this strategy
        /// </summary>
        protected ParametersExportFileFormatEnum RecognizableFormat
        {
            // The recognized format is returned only after both the extension and the contents
            // checks succeed.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _recognizableFormat; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _recognizableFormat = value; }
        }

        /// <summary>
        /// File format recognize strategy ordering priority
        /// </summary>
        public ExportFileFormatRecognizeStrategyPriorityEnum OrderingPriority
        {
            // Used by callers to order strategies, so a higher-priority format is tried before a
            // lower one.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _orderingPriority; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set { _orderingPriority = value; }
        }

        /// <summary>
        /// Parameter source model
        /// </summary>
        public virtual IParameterSource ParametersSource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _parametersSource; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set { _parametersSource = value; }
        }



        /// <summary>
        /// Checks if file contents are of the recognizable format
        /// </summary>
        /// <param name="filePath">Full file's path</param>
        /// <returns>True if is known</returns>
        protected abstract bool RecognizeByFileContents(string filePath);

        /// <summary>
        /// Checks if filename extension is known according to passed file's extension 
        /// </summary>
        /// <param name="fileExtension">File's extension</param>
        /// <returns>True if is known</returns>
        protected abstract bool RecognizeByFileExtension(string fileExtension);
        #endregion
        #region Public methods
        /// <summary>
        /// Recognize export file format
        /// </summary>
        /// <param name="filePath">Full file's path</param>
        /// <returns>ParametersExportFileFormatEnum</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual ParametersExportFileFormatEnum RecognizeFileFormat(string filePath)
        {
            // Undefined is the result for any file this strategy does not accept, including a null
            // or empty path.
            ParametersExportFileFormatEnum fileFormat = ParametersExportFileFormatEnum.Undefined;
            try
            {
                var fileExtension = Path.GetExtension(filePath);
                // The cheap extension check runs first so the file is opened only when the
                // extension already matches.
                if (RecognizeByFileExtension(fileExtension))
                    if (RecognizeByFileContents(filePath))
                        fileFormat = RecognizableFormat;
            }
            catch (Exception )
            {
            }
            // Exceptions from either check are swallowed, so this method never throws and reports
            // such files as Undefined.
            return fileFormat;
        }

        #endregion
    }
}
