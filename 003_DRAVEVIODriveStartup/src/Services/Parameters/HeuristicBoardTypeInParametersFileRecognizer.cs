using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DRAVEVIO.DriveStartup.Services.Parameters
{
    /// <summary>
    /// Asks each strategy in turn and takes the first non-blank board type.
    /// </summary>
    public class HeuristicBoardTypeInParametersFileRecognizer : IBoardTypeInParametersFileRecognizer
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="HeuristicBoardTypeInParametersFileRecognizer" /> class.
        /// </summary>
        /// <param name="parametersFileRecognizeStrategies">The parameters file recognize strategies.</param>
        public HeuristicBoardTypeInParametersFileRecognizer(IEnumerable<IBoardTypeInParametersFileRecognizeStrategy> parametersFileRecognizeStrategies)
        {
            ParametersFileRecognizeStrategies = parametersFileRecognizeStrategies;
        }
        #endregion 

        #region IBoardTypeInParametersFileRecognizer
        /// <summary>
        /// Recognizes the board type.
        /// </summary>
        /// <param name="driveElement">The drive element.</param>
        /// <param name="driveParameters">The drive parameters.</param>
        /// <returns>board type</returns>
        public string RecognizeBoardType(XElement driveElement, IEnumerable<XElement> driveParameters)
        {
            // Iterates through sorted list of strategies
            foreach (var strategy in ParametersFileRecognizeStrategies.OrderByDescending(q => q.OrderingPriority))
            {
                var boardType = strategy.RecognizeBoardType(driveElement, driveParameters);
                // Blank or whitespace results count as not recognized, so the next strategy is
                // tried.
                if (!string.IsNullOrWhiteSpace(boardType))
                {
                    return boardType;
                }
            }
            // Empty when no strategy recognizes the file or none are given.
            return string.Empty;
        }
        #endregion

        #region Protected
        /// <summary>
        /// Parameters file recognize strategies.
        /// </summary>
        protected IEnumerable<IBoardTypeInParametersFileRecognizeStrategy> ParametersFileRecognizeStrategies;
        #endregion 
    }
}
