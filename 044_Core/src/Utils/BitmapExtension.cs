/*
 * Converts a GDI+ Bitmap into a WPF ImageSource by encoding it into an in-memory stream and
 * decoding that stream as a BitmapImage. The one-argument overload encodes as PNG. Both overloads
 * return null for a null bitmap or when encoding or decoding throws.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace Core.Utils
{
    public static class BitmapExtension
    {
        public static System.Windows.Media.ImageSource ConvertToImageSource(this Bitmap bitmap)
        {
            return ConvertToImageSource(bitmap, ImageFormat.Png);
        }


        public static System.Windows.Media.ImageSource ConvertToImageSource(this Bitmap bitmap, ImageFormat format)
        {
            if (bitmap == null)
            {
                return null;
            }
            try
            {
                var memory = new MemoryStream();
                bitmap.Save(memory, format);

                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();

                // Save leaves the stream positioned at its end, so rewinding lets BitmapImage read
                // the encoded image from the start.
                memory.Seek(0, SeekOrigin.Begin);

                bitmapImage.StreamSource = memory;

                bitmapImage.EndInit();
                return bitmapImage;
            }
            catch
            {
                return null;
            }
        }
    }
}
