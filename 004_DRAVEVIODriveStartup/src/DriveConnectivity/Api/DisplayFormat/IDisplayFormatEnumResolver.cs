using System.Linq;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat
{
    /// <summary>
    /// Provides possibility to resolve the drive display format enum based on provided int value.
    /// </summary>
    public interface IDisplayFormatEnumResolver
    {
        /// <summary>
        /// Resolves the display format enum from the provided value.
        /// </summary>
        DisplayFormatEnum Resolve(int displayFormatValue);
    }
}
