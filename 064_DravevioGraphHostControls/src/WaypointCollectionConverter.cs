/*
 * Type converter named by WaypointCollection; it overrides nothing and behaves as the base
 * TypeConverter.
 */
using System.ComponentModel;
using System.Windows;
using System.Xaml;

namespace Dravevio.GraphHost.Controls
{
    public class WaypointCollectionConverter : TypeConverter
    {
        public WaypointCollectionConverter()
        {
        }

    }
}
