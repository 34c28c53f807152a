using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Services.Api.Parameters;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Services.Parameters
{
    /// <summary>
    /// heuristic file format recognizer
    /// </summary>
    public class HeuristicExportFileFormatRecognizer : IExportFileFormatRecognizer
    {
        /// <summary>
        /// A collection of strategies to decide if a certain file has a certain format
        /// </summary>
        protected IEnumerable<IExportFileFormatRecognizeStrategy> ExportFileFormatRecognizeStrategies;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="exportFileFormatRecognizeStrategies">A collection of strategies to decide if a certain file has a certain format</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HeuristicExportFileFormatRecognizer(IEnumerable<IExportFileFormatRecognizeStrategy> exportFileFormatRecognizeStrategies)
        {
            // The sequence is stored as given and enumerated again on every call, so a lazy
            // sequence is re-evaluated each time.
            ExportFileFormatRecognizeStrategies = exportFileFormatRecognizeStrategies;
        }

        /// <summary>
        /// recognizes the file format of a file at the file path
        /// </summary>
        /// <param name="filePath">file path of the file</param>
        /// <returns>parameters source</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IParameterSource RecognizeFileFormat(string filePath)
        {
            // Strategies run from highest to lowest OrderingPriority; OrderBy is stable, so equal
            // priorities keep their injected order.
            foreach (IExportFileFormatRecognizeStrategy value in ExportFileFormatRecognizeStrategies.OrderByDescending(q => q.OrderingPriority))
            {
                // A strategy that reports None only means "not mine"; the next one is tried.
                if (value.RecognizeFileFormat(filePath) == ParametersExportFileFormatEnum.Undefined)
                {
                    continue;
                }
                // The first strategy that recognizes the file wins, and later ones are never
                // asked.
                return value.ParametersSource;
            }
            // Null, not an exception, when no strategy recognizes the file or the collection is
            // empty.
            return null;
        }
    }
}
