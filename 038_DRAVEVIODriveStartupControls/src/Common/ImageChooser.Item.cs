using System;
using System.Drawing;

namespace DRAVEVIO.DriveStartup.Controls.Common
{
    public partial class ImageChooser
    {
        /// <summary>
        /// One saved plot picture in the chooser: its number, its stored (relative) path, the file
        /// it is read from, and whether it is attached.
        /// </summary>
        public class Item : ICloneable
        {
            private Image image;

            public Item(int id, string value, string text, bool attach)
            {
                Id = id;
                Value = value;
                Text = text;
                Attach = attach;
            }

            public virtual int Id { get; set; }

            public virtual string Value { get; set; }

            public virtual string Text { get; set; }

            public virtual bool Attach { get; set; }

            /// <summary>The picture of <see cref="Text"/>, shrunk to the chooser's image column.</summary>
            public virtual Image Image => image ?? (image = ResizeImage(Text, 180, 130, true));

            public virtual object Clone()
            {
                return new Item(Id, Value, Text, Attach);
            }
        }
    }
}
