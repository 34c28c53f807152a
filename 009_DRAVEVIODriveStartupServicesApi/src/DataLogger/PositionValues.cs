namespace DRAVEVIO.DriveStartup.Services.Api.DataLogger
{
    /// <summary>
    /// The fields of a data logger component's value, a ';'-separated list, by position.
    /// </summary>
    public enum PositionValues
    {
        FileName = 0,
        Last = 1
    }
}
