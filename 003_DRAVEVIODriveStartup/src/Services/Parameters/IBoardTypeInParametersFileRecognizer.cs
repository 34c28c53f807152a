using System.Collections.Generic;
using System.Xml.Linq;

namespace DRAVEVIO.DriveStartup.Services.Parameters
{
    /// <summary>
    /// The order in which the board type strategies are tried, highest first.
    /// </summary>
    public enum BoardTypeInParametersFileRecognizeStrategyPriorityEnum
    {
        GarrotroParameterTableUnicomm,
        ComposerParametersFileUnicomm,
        Very_High
    }

    /// <summary>
    /// Tells the board type of a drive in a parameters file; empty when unknown.
    /// </summary>
    public interface IBoardTypeInParametersFileRecognizer
    {
        string RecognizeBoardType(XElement driveElement, IEnumerable<XElement> driveParameters);
    }

    /// <summary>
    /// One way of telling the board type, tried in order of its priority.
    /// </summary>
    public interface IBoardTypeInParametersFileRecognizeStrategy : IBoardTypeInParametersFileRecognizer
    {
        BoardTypeInParametersFileRecognizeStrategyPriorityEnum OrderingPriority { get; }
    }
}
