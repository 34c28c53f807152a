using Core.Lib.BaseClass;

namespace Core.Modules.ParameterBrowser
{
    /// <summary>
    /// Custom display format type converter.
    /// </summary>
    public interface ICustomDisplayFormatTypeConverter
    {
        /// <summary>
        /// Convert string value to <see cref="CustomDisplayFormatType"/> enum value.
        /// </summary>
        /// <param name="formatName">The string value to convert.</param>
        /// <returns>The <see cref="CustomDisplayFormatType"/> enum value.</returns>
        CustomDisplayFormatType Convert(string formatName);
    }
}
