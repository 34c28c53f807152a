/*
 * A converter that adds nothing to TypeConverter's default behaviour.
 */
using System.ComponentModel;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger.Converters
{
    public class EmptyTypeConverter : TypeConverter
    {
    }
}
