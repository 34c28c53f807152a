/*
 * Holds an ordered list of colours, built directly or parsed from strings, and gives each data
 * item a colour chosen by its index, wrapping around the list.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public class Palette : List<System.Drawing.Color>
    {
        public static readonly TypeConverter ColorConverter = TypeDescriptor.GetConverter(typeof(System.Drawing.Color));

        public Palette()
            : base()
        {
        }

        public Palette(IEnumerable<System.Drawing.Color> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Null entries are dropped by OfType; the list is filled at once, so an unparsable string
        /// throws here.
        /// </summary>
        public static Palette FromCollectionString(StringCollection stringCollection)
        {
            //convert raw to Color colleciton
            return new Palette(stringCollection
                                .OfType<string>()
                                .Select(colorStr => (System.Drawing.Color)ColorConverter.ConvertFromInvariantString(colorStr)));
        }

        public virtual void ApplyColor(DataItem item)
        {
            // Indices wrap: with 4 colours, index 5 gets this[1]. An empty palette throws on the
            // modulo.
            item.Color = this[item.Index % this.Count];
        }
    }
}
