/*
 * Observable list of points whose TypeConverter attribute names WaypointCollectionConverter as its
 * type converter.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace Dravevio.GraphHost.Controls
{
    [System.ComponentModel.TypeConverter(typeof(WaypointCollectionConverter))]
    public class WaypointCollection : ObservableCollection<Point>
    {
        public WaypointCollection()
            : base()
        {
        }
    }
}
