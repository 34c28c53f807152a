using Core.Lib.Interface;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters
{
    /// <summary>
    /// Provides a possibility to store a drive parameter.
    /// </summary>
    public interface IParameterPersister
    {
        /// <summary>
        /// Writes the specified value to the drive.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The value.</param>
        void WriteValue(IParameter parameter, DisplayFormat.FormattedValue value);
    }
}
