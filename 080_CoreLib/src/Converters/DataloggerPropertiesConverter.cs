/*
 * Turns loosely typed values, boxed as object, into logger-related types wrapped in FluentResults
 * results, so callers get a failure instead of an exception when the boxed type is wrong. The
 * logger type is read as an int or uint position, mapped through a switch, and any unknown
 * position is logged and reported as DataloggerType.None inside a successful result. The numeric
 * helpers accept only a boxed int and cast it to the target width.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using FluentResults;

namespace Core.Lib.Converters
{
    public class DataloggerPropertiesConverter : IDataloggerPropertiesConverter
    {
        readonly ICustomLogger _logger;

        public DataloggerPropertiesConverter(ICustomLogger logger)
        {
            _logger = logger;
        }
        /// <summary>
        /// A wrong boxed type fails here; a right type with an unknown value still succeeds, with
        /// None.
        /// </summary>
        public Result<DataloggerType> ConvertToDataLoggerType(object input)
        {
            DataloggerTypePosition? type = GetDataloggerTypePosition(input);

            if (type == null)
            {
                return Result.Fail<DataloggerType>(
                    "Converting to DataloggerType is not possible with value of "
                    + input?.ToString()
                    + "!");
            }

            return Result.Ok(GetDataloggerTypeFromPosition(type.Value));
        }

        /// <summary>
        /// Only a boxed int is accepted, so a boxed short or ushort fails; in an unchecked context
        /// the cast keeps the low 16 bits, e.g. 70000 becomes 4464.
        /// </summary>
        public Result<ushort> ConvertToUInt16ThroughInt32(object input)
        {
            var value = input as int?;

            if (value == null)
            {
                return Result.Fail($"Converting to a ushort of the value {input} is not possible.");
            }

            return Result.Ok((ushort)(value.Value));
        }
        public Result<uint[]> ConvertToUint32Array(object input)
        {
            // Succeeds only for a uint[]; the same array instance is returned, not a copy.
            var value = input as uint[];

            if (value == null)
            {
                return Result.Fail("Converting to a ushort[] of the value is not possible.");
            }

            return Result.Ok(value);
        }
        /// <summary>
        /// In an unchecked context negative ints wrap, e.g. -1 becomes 4294967295.
        /// </summary>
        public Result<uint> ConvertToUInt32ThroughInt32(object input)
        {
            var value = input as int?;

            if (value == null)
            {
                return Result.Fail($"Converting to a ushort of the value {input} is not possible.");
            }

            return Result.Ok((uint)(value.Value));
        }
        private static DataloggerTypePosition? GetDataloggerTypePosition(object input)
        {
            // A uint is tried before an int; casting it through int wraps values above
            // int.MaxValue to negatives, which then fall to the default branch.
            uint? unsignedValue = input as uint?;

            if (unsignedValue != null)
            {
                return (DataloggerTypePosition)(int)unsignedValue.Value;
            }

            int? signedValue = input as int?;

            if (signedValue != null)
            {
                return (DataloggerTypePosition)signedValue.Value;
            }
            return null;
        }

        DataloggerType GetDataloggerTypeFromPosition(DataloggerTypePosition position)
        {
            switch (position)
            {
                case DataloggerTypePosition.MonitorLogger:
                    return DataloggerType.MonitorLogger;
                case DataloggerTypePosition.DataLogger:
                    return DataloggerType.DataLogger;
                case DataloggerTypePosition.Psl2Logger:
                    return DataloggerType.Psl2Logger;
                case DataloggerTypePosition.SmallDataLogger:
                    return DataloggerType.SmallDataLogger;
                case DataloggerTypePosition.FactoryLogger:
                    return DataloggerType.FactoryLogger;
                // Logs through the injected logger rather than failing, which is why this method
                // is an instance member.
                default:
                    _logger.Error($"{position} could not be converted as a known Datalogger type!");
                    return DataloggerType.None;
            }
        }
    }
}
