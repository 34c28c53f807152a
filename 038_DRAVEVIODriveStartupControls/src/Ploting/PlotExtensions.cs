/*
 * Static helpers for Windows Forms charts of signal data. They round axis ranges to tidy tick
 * multiples, check zoom spans, format axis labels, export curve data to text files, estimate
 * memory use, read and set buffer sizes across a plot's data items, and seed an empty amplitude
 * series. CalculateNiceLookRange chains CalculateTickCountByRange and then
 * CalculateRoundedTickCount to get a tick step before it snaps both ends. SaveToTxtFile builds its
 * header with GenerateNotes and uses GenerateFileName when the visible data splits into several
 * files. The class keeps no state between calls.
 */
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using System.IO;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public static class PlotExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<double, double> CalculateNiceLookRange(double minimum, double maximum,
            double minimumLimit = double.NaN, double maximumLimit = double.NaN)
        {
            // NaN or infinite inputs cannot be snapped to ticks, so they are returned unchanged.
            if (double.IsNaN(minimum) || double.IsNaN(maximum) || double.IsInfinity(minimum) || double.IsInfinity(maximum))
            {
                return new Tuple<double, double>(minimum, maximum);
            }

            // The limits default to NaN, and any comparison with NaN is false, so omitted limits
            // never trigger this early return.
            if (minimum >= maximum || minimumLimit >= maximumLimit)
            {
                return new Tuple<double, double>(minimum, maximum);
            }

            // CalculateTickCountByRange cancels the range out of its ratio, so this is close to
            // 100 for any non-zero span.
            var tickCount = CalculateTickCountByRange(minimum, maximum);
            if (tickCount < 1)
            {
                tickCount = 1;
            }
            // For example, min 1.05 and max 11.05 give a span of 10, and about 100 ticks give a
            // step of 0.2.
            var tick = CalculateRoundedTickCount(maximum - minimum, tickCount);
            // A step this close to zero would make the divisions below blow up, so the raw range
            // is kept.
            if (Math.Abs(tick) < 0.00001)
            {
                return new Tuple<double, double>(minimum, maximum);
            }

            // The minimum is snapped to the nearest multiple of tick and stepped one tick lower if
            // that lands above the data. With 1.05 and step 0.2, 5.25 rounds to 5, giving 1.0.
            // Math.Round rounds halves to even.
            var resultMin = tick * Math.Round(minimum / tick);
            if (resultMin > minimum)
            {
                resultMin = tick * Math.Round((minimum / tick) - 1);
            }
            if (resultMin > minimum)
            {
                resultMin = minimum;
            }

            // All-positive data never gets an axis that dips below zero just because of rounding.
            if (minimum > 0 && resultMin < 0)
            {
                resultMin = 0;
            }
            resultMin = ChartExtensions.TrimValueToPlotLimits(resultMin);
            // An optional lower limit wins over the snapped value. The clamp runs after trimming
            // to plot limits.
            if (!double.IsNaN(minimumLimit) && resultMin < minimumLimit)
            {
                resultMin = minimumLimit;
            }

            // The maximum mirrors the minimum logic, rounding up. With 11.05 and step 0.2, 55.25
            // rounds to 55, which gives 11.0 and is too low, so 56 × 0.2 = 11.2 is used. The
            // result is (1.0, 11.2).
            var resultMax = tick * Math.Round(maximum / tick);
            if (resultMax < maximum)
            {
                resultMax = tick * Math.Round(1 + maximum / tick);
            }
            if (resultMax < maximum)
            {
                resultMax = maximum;
            }

            // All-negative data never gets an axis that rises above zero just because of rounding.
            if (maximum < 0 && resultMax > 0)
            {
                resultMax = 0;
            }
            resultMax = ChartExtensions.TrimValueToPlotLimits(resultMax);
            if (!double.IsNaN(maximumLimit) && resultMax > maximumLimit)
            {
                resultMax = maximumLimit;
            }

            return new Tuple<double, double>(resultMin, resultMax);
        }

        /// <summary>
        /// Returns a step size, not a count. The step is range/(tickCount-1), rounded up to one
        /// significant digit. For example, 10/99 ≈ 0.101 gives exp -1, fraction ≈ 1.01, and a
        /// result of 2 × 0.1 = 0.2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalculateRoundedTickCount(double range, int tickCount)
        {
            // A zero or negative range returns tickCount itself as the step.
            if (range <= 0)
            {
                return tickCount;
            }

            if (tickCount <= 1)
            {
                // should not be less than 2, since there should be at least start and end values
                tickCount = 2;
            }

            var tick = range / (tickCount - 1);
            // Subtracting 1 before the ceiling scales the step so the fraction falls roughly
            // between 1 and 10.
            var exp = Math.Ceiling(Math.Log10(tick) - 1);
            var d = Math.Pow(10, exp);
            var fraction = tick / d;

            return Math.Ceiling(fraction) * d;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int CalculateTickCountByRange(double minimum, double maximum, double factor = 0.01)
        {
            double absDif = Math.Abs(maximum - minimum);
            if (Math.Abs(absDif) < 0.0000001)
                return 10;
            // The span divides out, so the result depends only on factor: roughly 1/factor,
            // truncated by the int cast.
            return (int)((absDif) / (factor * (absDif)));
        }

        /// <summary>
        /// Returns true only when the axis span divided by the new view size, times 100, is finite
        /// and fits in an int. A zero NewSize yields infinity or NaN and gives false. Any
        /// exception, such as a missing axis, also gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CalculateActualZoom(ViewEventArgs e)
        {
            try
            {
                double d = Math.Abs(e.Axis.Minimum - e.Axis.Maximum) / e.NewSize * 100;
                if (double.IsNaN(d))
                {
                    return false;
                }
                if (double.IsInfinity(d))
                {
                    return false;
                }
                if (d < int.MinValue || d > int.MaxValue)
                {
                    return false;
                }
                Convert.ToInt32(d);
                return true;
            }
            catch
            {
                // ignored
            }

            return false;
        }

        /// <summary>
        /// Produces an invariant-culture label with a '.' separator. NaN becomes "0". Values above
        /// 1000 keep one decimal, so 1234.567 becomes "1234.6". Values above 100 keep two. Tiny
        /// nonzero values are pinned to ±0.001 so they do not display as zero. Everything else
        /// keeps three decimals.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PlotAxisFormattedValue(this double value)
        {
            if (double.IsNaN(value))
            {
                return 0d.ToString(CultureInfo.InvariantCulture);
            }

            double result;
            var absValue = Math.Abs(value);
            if (absValue > 1000)
            {
                result = Math.Round(value, 1);
            }
            else if (absValue > 100)
            {
                result = Math.Round(value, 2);
            }
            else if (value > 0 && value < 0.001)
            {
                result = 0.001;
            }
            else if (value < 0 && value > -0.001)
            {
                result = -0.001;
            }
            else
            {
                result = Math.Round(value, 3);
            }
            return result.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes the visible X window of the enabled curves to text. The first enabled item with
        /// data sets the window. When that item has no data or nothing is visible, no file is
        /// written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveToTxtFile(Chart chart, ICollection<DataItem> items, DateTime stamp, string fileName)
        {
            string notes = GenerateNotes(items, stamp);
            
            var ranges = items.Where(x => x.Enabled && x.Data.Count > 0);
            var ampl = ranges.FirstOrDefault();
            if (ampl == null) return;

            var max = chart.ChartAreas.First().AxisX.ScaleView.ViewMaximum;
            var min = chart.ChartAreas.First().AxisX.ScaleView.ViewMinimum;
            
            var visibleRange = ampl.Data.FindRange(min, max);
            if (visibleRange.IsEmpty)
            {
                MessageBox.Show(ResourcesLib.Languages.Translator.Translate(TxtFilesTooltip.WarnInSyncTxtFilesWithString),
                    ResourcesLib.Languages.Translator.Translate(TxtFilesHeader.WarnInSyncTxtFilesWithString),
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // The visible slice is split wherever points report IsEmpty. Each resulting run goes
            // to its own file, numbered from 1 through GenerateFileName, unless there is just one
            // run.
            var ranges1 = ampl.Data.Skip(visibleRange.Start).Take(visibleRange.Lenght).FindRanges(w => w.IsEmpty);
            int saveIndex = 0;
            int length = ranges1.Count();
            foreach (var range in ranges1)
            {
                using (var writefile = new StreamWriter(length == 1 ? fileName : GenerateFileName(fileName, ++saveIndex)))
                {
                    writefile.Write(notes);
                    // pos counts down inside each run. The first row gets range.Lenght - 1, and
                    // each later row is one less.
                    int length1 = range.Start + visibleRange.Start + range.Lenght;
                    for (int i = range.Start + visibleRange.Start; i <= range.End + visibleRange.Start; i++)
                    {
                        var pos = length1 - i - 1;
                        // Each row joins the Y values of every enabled item that has a sample at
                        // absolute index i, separated by spaces.
                        string line = ranges.Where(item => i >= 0 && i < item.Data.Count).
                            Select(item => item.Data[i].Y.ToString(CultureInfo.InvariantCulture)).
                            Aggregate((current, next) => current + " " + next);
                        writefile.WriteLine("{0} {1}", pos, line);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveIntervalsToTxtFile(ICollection<DataItem> items, string fileName)
        {
            using (StreamWriter writer = new StreamWriter(fileName))
            {
                writer.WriteLine(string.Format(ResourcesLib.Languages.Translator.Translate(IntervalTexts.IntervalSeries), items.Count));
                foreach (DataItem dataItem in items)
                {
                    writer.WriteLine(dataItem.DisplayName);

                    // currentUnit is the current whole X unit, starting at 1. When a point's X passes it,
                    // the number of samples counted so far is written with 1000 / samples as the
                    // interval, and the counter restarts.
                    long currentUnit = 1;
                    long samples = 0;

                    // Points are assumed ordered by X. For example, X values 0.2, 0.5, 0.9, 1.3
                    // and 2.4 write unit 1 with 3 samples and 333.33, then unit 2 with 1 sample
                    // and 1000. The trailing block writes unit 3 with 1 sample.
                    foreach (CurvePoint dataPoint in dataItem.Data)
                    {
                        // A jump in X across several units writes one line per skipped unit with 0
                        // samples.
                        while (currentUnit < dataPoint.X)
                        {
                            // Units with no samples report an interval of 0 rather than dividing
                            // by zero.
                            double sampleinterval = samples == 0 ? 0 : 1000.0 / samples;
                            writer.WriteLine(string.Format(ResourcesLib.Languages.Translator.Translate(IntervalTexts.IntervalFormat), currentUnit, samples, sampleinterval));
                            currentUnit++;
                            samples = 0;
                        }

                        samples++;
                    }

                    // The last unit never has a later point to close it, so it is flushed here.
                    if (samples > 0)
                    {
                        double lastInterval = 1000.0 / samples;
                        writer.WriteLine(string.Format(ResourcesLib.Languages.Translator.Translate(IntervalTexts.IntervalFormat), currentUnit, samples, lastInterval));
                    }
                }
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ZoomResetAll(this AxisScaleView scaleView)
        {
            // Each ZoomReset undoes one stacked zoom level, so the loop repeats until no zoom
            // remains.
            while (scaleView.IsZoomed)
            {
                scaleView.ZoomReset();
            }
        }

        #region Private Functions

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GenerateNotes(ICollection<DataItem> items, DateTime stamp)
        {
            // The sampling value comes from the first item whether or not it is enabled, and is 0
            // when there are no items.
            var samplingRate = items.Count == 0 ? 0 : items.First().SamplingInterval;
            var notes = new StringBuilder();
            notes.AppendLine(ResourcesLib.Languages.Translator.Translate(TxtFilesTooltip.SignalsNumberTooltip));
            notes.AppendLine(ResourcesLib.Languages.Translator.Translate(TxtFilesTooltip.TraceNameTooltip));
            var index = 1;
            var enabledItems = items.Where(item => item.Enabled);
            // Only enabled LiveDataItems are listed, so the numbering skips other item types. Each
            // name keeps only the text after its last backslash and has "VALUE:" removed.
            foreach (var item in enabledItems.OfType<LiveDataItem>())
            {
                var displayName = item.DisplayName;
                if (!string.IsNullOrEmpty(displayName) && displayName.LastIndexOf(@"\", StringComparison.Ordinal) > -1)
                {
                    displayName = displayName.Substring(displayName.LastIndexOf(@"\", StringComparison.Ordinal) + 1);
                }
                displayName = displayName.Replace("VALUE:", "");
                notes.AppendFormat("% {0} {1}{2}", index, displayName.Trim(), Environment.NewLine);
                index++;
            }
            notes.AppendLine(ResourcesLib.Languages.Translator.Translate("TxtFilesTooltip_Timestamp_LocalTime") + stamp.ToString("dd/MM/yy HH:mm:ss:fff"));
            notes.AppendFormat(CultureInfo.InvariantCulture, ResourcesLib.Languages.Translator.Translate("TxtFilesTooltip_Samplerate"), samplingRate, Environment.NewLine);
            // The position line covers every enabled item. The translated prefix appears only
            // before the first number. For example, three items give "% <prefix> 1 2 3".
            var sources = enabledItems.Select((iten, i) => string.Format(((i == 0) ? ResourcesLib.Languages.Translator.Translate("TxtFilesTooltip_Postion") : "") + " {0}", i + 1)).ToArray();
            notes.AppendLine("% " + string.Join(string.Empty, sources));
            return notes.ToString();
        }

        /// <summary>
        /// Each item counts the larger of its series and data point counts. The sum is multiplied
        /// by the per-point byte estimate and converted to megabytes. A result of 0, null input or
        /// any exception all yield the 1 MB floor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int EstimatePlotSizeInMemoryInMB(IEnumerable<DataItem> points, int dataPointEstimatedSizeInByte = 60)
        {
            const int MinimalSizeInMB = 1;
            try
            {
                if (points == null)
                {
                    return MinimalSizeInMB;
                }
                var size = (int)ValueUtils.ConvertBytesToMegabytes(
                    dataPointEstimatedSizeInByte * points.Sum(item => Math.Max(item.Series.Points.Count, item.Data.Points.Count)));
                return size == 0 ? MinimalSizeInMB : size;
            }
            catch
            {
                // ignored
            }
            return MinimalSizeInMB;
        }

        /// <summary>
        /// The index is appended and the extension is always replaced with .txt. For example,
        /// "logs\run.dat" with index 2 gives "logs\run_2.txt".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GenerateFileName(string baseFileName, int fileIndex)
        {
            return Path.Combine(Path.GetDirectoryName(baseFileName), Path.GetFileNameWithoutExtension(baseFileName) +
                                                                     "_" + fileIndex + ".txt");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBufferSize(this ISignalsPlot plot, int value)
        {
            // The same buffer size is written to every read-only data item of the plot.
            plot.ReadOnlyDataItems.ForEach(x => x.BufferSize = value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetBufferSize(this ISignalsPlot plot)
        {
            try
            {
                // Reports the smallest buffer among the items, or 0 when there are none or when
                // reading fails.
                return plot.ReadOnlyDataItems.Count == 0 ? 0 : plot.ReadOnlyDataItems.Min(x => x.BufferSize);
            }
            catch
            {
                return 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetMinimalSamplingInterval(this int signalsCount)
        {
            // The minimal interval is one more than the signal count. For example, 4 signals give
            // 5.
            return signalsCount + 1;
        }

        /// <summary>
        /// Makes sure a series named PlotTexts.CurrentAmplitude exists and holds at least one
        /// point. When missing, it is added as an area series hidden from the legend, with a single
        /// (0, 0) point. An existing series that already has points is left untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateEmptySeriesForChart(this Chart chart)
        {
            Series area = null;

            // when chart is empty
            if (chart?.Series == null)
            {
                return;
            }

            // no ampl series
            if (!chart.Series.Any(s => s.Name.Equals(PlotTexts.CurrentAmplitude)))
            {
                var series = new Series(PlotTexts.CurrentAmplitude);
                series.IsVisibleInLegend = false;
                series.ChartType = SeriesChartType.Area;
                series.Legend = PlotTexts.CurrentAmplitude;
                area = series;
                area.Points.Add(new DataPoint(0, 0));
                chart.Series.Add(area);
            }

            // ampl series without points
            else if (chart.Series[PlotTexts.CurrentAmplitude].Points.Count == 0)
            {
                area = chart.Series[PlotTexts.CurrentAmplitude];
                area.Points.Add(new DataPoint(0, 0));
            }
        }
        #endregion

    }
}
