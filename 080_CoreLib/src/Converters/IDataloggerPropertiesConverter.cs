/*
 * Converts untyped input into data logger property types. Each method returns a FluentResults
 * Result, which carries either the value or the failure.
 */
using Core.Lib.BaseClass;
using Core.Lib.BaseClass;
using FluentResults;

namespace Core.Lib.Converters;

public interface IDataloggerPropertiesConverter
{
    Result<DataloggerType> ConvertToDataLoggerType(object input);

    Result<ushort> ConvertToUInt16ThroughInt32(object input);

    Result<uint[]> ConvertToUint32Array(object input);

    Result<uint> ConvertToUInt32ThroughInt32(object input);
}
