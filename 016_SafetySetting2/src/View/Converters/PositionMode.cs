/*
 * Modes for computing a position from the start or end, optionally adding the component dimension,
 * an offset or both; two end modes also move the requested value.
 */
namespace SafetySetting2.View.Converters
{
    public enum PositionMode
    {
        CalculateFromStart,
        CalculateFromEnd,
        CalculateFromStartWithComponentDimension,
        CalculateFromEndWithComponentDimension,
        CalculateFromStartWithOffset,
        CalculateFromEndWithOffset,
        CalculateFromStartWithComponentDimensionAndOffset,
        CalculateFromEndWithComponentDimensionAndOffset,
        CalculateFromEndAndMoveRequestedValue,
        CalculateFromEndWithOffsetAndMoveRequestedValue
    }
}
