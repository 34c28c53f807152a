namespace DRAVEVIO.DriveStartup.Utils.Extensions
{
    using System.Drawing;

    /// <summary>
    /// Class extend the functionality of <see cref="Image"/>
    /// </summary>
    public static class ImageExtensions
    {
        /// <summary>
        /// Crop a image
        /// </summary>
        /// <param name="source">The source image to be croped</param>
        /// <param name="cropRect">The region to be crop</param>
        /// <returns>The image region had been croped</returns>
        public static Bitmap Crop(this Bitmap source, Rectangle cropRect)
        {
            // The result is sized to the rectangle, not to its overlap with the source; any part
            // outside the source stays transparent.
            Bitmap target = new Bitmap(cropRect.Width, cropRect.Height);

            using (var g = Graphics.FromImage(target))
            {
                // Pixel units make cropRect address source pixels directly, whatever the bitmap's
                // DPI.
                g.DrawImage(image: source, destRect: new Rectangle(0, 0, target.Width, target.Height), srcRect: cropRect, srcUnit: GraphicsUnit.Pixel);
            }

            // The caller owns the new bitmap and must dispose it; the source is left untouched.
            return target;
        }
    }
}
