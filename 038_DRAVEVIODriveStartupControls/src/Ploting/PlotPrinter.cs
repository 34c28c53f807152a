/*
 * Renders a factory-built printer chart into one bitmap file: the chart image at the top left, a
 * legend column to its right and word-wrapped comments below the chart. PrintToBitmap asks the
 * factory to update the chart to PlotWidth by PlotHeight and copies the chart into a standalone
 * bitmap. It then measures each legend entry and the comments, sizes the canvas from those
 * measurements, and draws each part by moving the graphics origin. Errors raised while drawing or
 * saving are logged, not rethrown, and the factory clears the chart once drawing has begun.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    using Api.Plotting;
    using Controls.Ploting.PrinterChart;
    using Utils;

    public class PlotPrinter : IDisposable
    {
        private readonly IDSLoggerManager loggerManager;
        private readonly IPrinterChartFactory printerChartFactory;
        /// <summary>
        /// Not readonly because Dispose sets it to null and PrintToBitmap then asks the factory for
        /// a new one.
        /// </summary>
        private PrinterChart.PrinterChart printerChart;

        /// <summary>
        /// Layout sizes in pixels, read on every print; the constructor sets their defaults.
        /// </summary>
        internal virtual int ColorBoxHeight { get; set; }
        internal virtual int ColorBoxWidth { get; set; }
        internal virtual Font CommentsFont { get; set; }
        internal virtual Font LegendFont { get; set; }
        internal virtual int LegendItemHeight { get; set; }
        internal virtual int LegendItemMaxWidth { get; set; }
        internal virtual LegendPosition LegendPosition { get; set; }
        internal virtual int PlotHeight { get; set; }
        internal virtual int PlotWidth { get; set; }

        public PlotPrinter(IPrinterChartFactory printerChartFactory, IDSLoggerManager loggerManager)
        {
            this.loggerManager = loggerManager;
            this.printerChartFactory = printerChartFactory;
            printerChart = this.printerChartFactory.Create();

            LegendFont = PlotDefinitons.LegendFont;
            CommentsFont = PlotDefinitons.CommentsFont;
            LegendItemHeight = 25;
            ColorBoxHeight = 8;
            ColorBoxWidth = 15;
            LegendItemMaxWidth = 250;
            PlotWidth = 600;
            PlotHeight = 500;
            LegendPosition = LegendPosition.Left;
        }

        public virtual void PrintToBitmap(string fileName, bool silent)
        {
            Image commentsImage;
            List<LegendItemPrintInfo> legendItemInfo;
            Size legendSize;
            Size commentTextSize;

            if (printerChart == null)
            {
                printerChart = printerChartFactory.Create();
            }

            // The factory sizes and fills the chart before each print; an Empty sentinel or a
            // missing Chart ends the call with no file written.
            printerChartFactory.Update(printerChart, PlotWidth, PlotHeight, silent);
            if (ReferenceEquals(printerChart, PrinterChart.PrinterChart.Empty))
            {
                return;
            }

            if (printerChart.Chart == null)
            {
                return;
            }

            commentsImage = GetCommentsImage(printerChart);
            if (commentsImage == null)
            {
                return;
            }

            legendItemInfo = GetLegendItemInfo(printerChart);
            // The width covers the widest wrapped text, a 5 pixel gap and the color box, so the
            // defaults give 250 + 5 + 15 = 270; the height stacks every measured item.
            legendSize = new Size(
                LegendItemMaxWidth + 5 + ColorBoxWidth,
                legendItemInfo.Sum(item => item.TextHeight));

            // A height of 0 leaves the height free, so the comments wrap only at the chart image
            // width.
            commentTextSize = TextRenderer.MeasureText(
                printerChart.Comments,
                CommentsFont,
                new Size(commentsImage.Width, 0),
                TextFormatFlags.WordBreak);

            // Stretches the comments area so the canvas is tall enough for the legend: a 500 pixel
            // chart with a 600 pixel legend forces at least 100 pixels here.
            commentTextSize.Height = Math.Max(
                commentTextSize.Height, legendSize.Height - commentsImage.Height);

            // With the default 600 pixel chart and 270 pixel legend the canvas is 870 pixels wide.
            Image printerImage = new Bitmap(
                commentsImage.Width + legendSize.Width,
                commentsImage.Height + commentTextSize.Height);

            Graphics printerImageGraphics = Graphics.FromImage(printerImage);

            try
            {
                printerImageGraphics.FillRectangle(
                    Brushes.White, 0, 0, printerImage.Width, printerImage.Height);
                printerImageGraphics.DrawImage(commentsImage, 0, 0);
                // Moves the origin to the chart's right edge, so each legend item is drawn at
                // local coordinates starting from zero.
                printerImageGraphics.TranslateTransform(commentsImage.Width, 0);

                foreach (var legendInfo in legendItemInfo)
                {
                    DrawLegendItem(printerImageGraphics, legendInfo);
                    // Advancing by each item's own measured height stacks the wrapped entries
                    // without overlap.
                    printerImageGraphics.TranslateTransform(0, legendInfo.TextHeight);
                }

                // The legend offsets must be cleared first, otherwise the comments would start
                // below the legend instead of at the left edge under the chart.
                printerImageGraphics.ResetTransform();
                printerImageGraphics.TranslateTransform(0, commentsImage.Height);
                DrawComments(printerChart, printerImageGraphics, commentTextSize);
                printerImage.Save(fileName);
            }
            catch (Exception exception)
            {
                loggerManager.LogError(exception.ToString());
            }
            finally
            {
                // Runs even after a failed draw or save, so the chart is cleared and all three
                // images are released on every path past this point.
                printerChartFactory.Clear(printerChart);
                printerImageGraphics.Dispose();
                commentsImage.Dispose();
                printerImage.Dispose();
            }
        }

        #region methods

        /// <summary>
        /// Saves the chart as BMP into memory, reads it back and copies it into a new Bitmap,
        /// because an image loaded with Image.FromStream needs its stream to stay open and this
        /// stream is disposed before returning.
        /// </summary>
        private Image GetCommentsImage(PrinterChart.PrinterChart printerChart)
        {
            Image image;

            var commentsStream = new MemoryStream();
            try
            {
                printerChart.Chart.SaveImage(commentsStream, ChartImageFormat.Bmp);
                // The save leaves the position at the end, so it must be rewound before reading.
                commentsStream.Position = 0;
                using (var streamImage = Image.FromStream(commentsStream))
                {
                    image = new Bitmap(streamImage);
                }
            }
            finally
            {
                commentsStream?.Dispose();
            }

            return image;
        }

        /// <summary>
        /// Item1 is the entry text and Item2 its color; each text is wrapped at LegendItemMaxWidth
        /// so its measured height sets that entry's row height.
        /// </summary>
        private List<LegendItemPrintInfo> GetLegendItemInfo(PrinterChart.PrinterChart printerChart)
        {
            var itemsList = new List<LegendItemPrintInfo>();
            foreach (var tuple in printerChart.LegendItems)
            {
                Size size = TextRenderer.MeasureText(
                    tuple.Item1,
                    LegendFont,
                    new Size(LegendItemMaxWidth, 0),
                    TextFormatFlags.WordBreak);
                itemsList.Add(new LegendItemPrintInfo
                              {
                                  Color = tuple.Item2,
                                  Text = tuple.Item1,
                                  TextSize = size
                              });
            }

            return itemsList;
        }

        private void DrawComments(PrinterChart.PrinterChart printerChart, Graphics graphics, Size textSize)
        {
            RectangleF rect = new RectangleF(0, 0, textSize.Width, textSize.Height);
            graphics.DrawString(printerChart.Comments, CommentsFont, Brushes.Black, rect);
        }

        private void DrawLegendItem(Graphics graphics, LegendItemPrintInfo legendInfo)
        {
            RectangleF rect;

            using (var brush = new SolidBrush(legendInfo.Color))
            {
                // The color box sits 5 pixels in from the row's top left corner, and the text
                // starts right after it at 5 + ColorBoxWidth, matching the legend width.
                graphics.FillRectangle(brush, 5, 5, ColorBoxWidth, ColorBoxHeight);
            }

            rect = new RectangleF(5 + ColorBoxWidth, 0, legendInfo.TextSize.Width, legendInfo.TextSize.Height);

            graphics.DrawString(legendInfo.Text, LegendFont, Brushes.Black, rect);
        }

        /// <summary>
        /// Releases the chart and clears the field, so a later PrintToBitmap starts from a newly
        /// created chart.
        /// </summary>
        public virtual void Dispose()
        {
            if (printerChart != null)
            {
                printerChart.Dispose();
            }

            printerChart = null;
        }
        #endregion
        #region nested types

        /// <summary>
        /// Measured size of one legend entry; TextHeight is the amount the legend origin moves down
        /// after drawing the entry.
        /// </summary>
        private class LegendItemPrintInfo
        {
            internal virtual Color Color { get; set; }
            internal virtual string Text { get; set; }
            internal virtual int TextHeight => TextSize.Height;
            internal virtual Size TextSize { get; set; }
            internal virtual int TextWidth => TextSize.Width;
        }

        #endregion
    }
}
