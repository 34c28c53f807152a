/*
 * Points the default style key at this subclass, so WPF applies a style keyed to this type instead
 * of the base ListView's.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRAVEVIO.CommonUX.Controls.ListView
{
    public class ListView : System.Windows.Controls.ListView
    {
        static ListView()
        {
           DefaultStyleKeyProperty.OverrideMetadata(typeof(ListView), 
                                           new FrameworkPropertyMetadata(typeof(ListView)));
        }
    }
}
