/*
 * Turns parsed CSV rows into OxyPlot line series for each module's phase currents, DC voltage and
 * a hex-coded debug stream, then derives totals, averages, percentage sums, filtered sums, ampere
 * sums, per-channel deviations and temperature series from them. Load_data must run first: it
 * rebuilds ia, ib, ic, uc and debug from a CsvDocument and places the BAMU module's series last.
 * Calculate then reads those public lists, replaces every derived list with fresh series, and ends
 * by calling CalculateTemperatures, which scans the debug stream for marker frames and fills the
 * temperature lists Calculate has just created. Callers read all results from the public fields
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using PSL2DataViewerModule.Models;
using System.Globalization;

namespace PSL2DataViewerModule.Services
{
    /// <summary>
    /// Holds all input and result series as public fields, so state carries over between calls:
    /// Calculate and CalculateTemperatures work on whatever Load_data last stored, and each derived
    /// list is replaced, not appended to, on every Calculate call.
    /// </summary>
    public class Calculation
    {
        /// <summary>
        /// One series per module in plot order, filled by Load_data; every series in these lists
        /// shares the time axis of column 0, and Calculate indexes them point by point on the
        /// assumption that each has as many points as ia[0].
        /// </summary>
        public List<LineSeries> ia = new List<LineSeries>(), ib = new List<LineSeries>(), ic = new List<LineSeries>(), uc = new List<LineSeries>();
        public List<LineSeries> statesA = new List<LineSeries>(), statesB = new List<LineSeries>(), statesC = new List<LineSeries>();
        /// <summary>
        /// Raw debug words per module, one point per CSV row with the row time as X and the parsed
        /// hex value as Y; CalculateTemperatures scans these for marker frames.
        /// </summary>
        public List<LineSeries> debug = new List<LineSeries>();

        /// <summary>
        /// Four series rebuilt by Calculate: indexes 0 to 2 hold the phase A, B and C sums, index 3
        /// the mean DC voltage; ave keeps the same index order.
        /// </summary>
        public List<LineSeries> total = new List<LineSeries>();
        public List<LineSeries> ave = new List<LineSeries>();
        public List<LineSeries> sum_per = new List<LineSeries>(), sum_filt = new List<LineSeries>(), sum_si = new List<LineSeries>();
        public List<LineSeries> phaseDifA = new List<LineSeries>(), phaseDifB = new List<LineSeries>(), phaseDifC = new List<LineSeries>(), DCDiff = new List<LineSeries>();

        public List<LineSeries> IGBTNTC_temp_U = new List<LineSeries>();
        public List<LineSeries> IGBTNTC_temp_V = new List<LineSeries>();
        public List<LineSeries> IGBTNTC_temp_W = new List<LineSeries>();
        public List<LineSeries> BINT_temp = new List<LineSeries>();
        public List<LineSeries> BDPS_temp = new List<LineSeries>();
        public List<LineSeries> External_temp_1 = new List<LineSeries>();
        public List<LineSeries> External_temp_2 = new List<LineSeries>();
        public List<LineSeries> External_temp_3 = new List<LineSeries>();
        public List<LineSeries> IGBT_temp = new List<LineSeries>();
        public List<LineSeries> PCB_temp = new List<LineSeries>();

        /// <summary>
        /// Set by Load_data when the document reports a BAMU channel; then ia, ib and ic carry that
        /// module's series as their last entry, while uc and debug have no entry for it.
        /// </summary>
        public bool BAMU;
        /// <summary>
        /// Reset to 0 at the start of each CalculateTemperatures call and taken from the first
        /// marker frame found, across all channels; later frames do not change it.
        /// </summary>
        public uint VAPSRevision;

        /// <summary>
        /// Precondition: each input list holds at least ChannelsUsed series with as many points as
        /// ia[0]. ChannelsUsed is also the divisor for the averages, so zero gives NaN or infinity
        /// rather than an exception.
        /// </summary>
        public void Calculate(int CurrMeasRange, int DCMeasRange, int FiltTime, int ChannelsUsed, double switch_time)
        {
            // Returns before touching any result list, so earlier results stay as they were when
            // no data is loaded.
            if (ia.Count < 1 || ib.Count < 1 || ic.Count < 1 || uc.Count < 1)
                return;

            total = new List<LineSeries>();
            ave = new List<LineSeries>();
            total.Add(new LineSeries() { Title = "Total IA[A]" });
            total.Add(new LineSeries() { Title = "Total IB[A]" });
            total.Add(new LineSeries() { Title = "Total IC[A]" });
            total.Add(new LineSeries() { Title = "UC ave[V]" });
            ave.Add(new LineSeries() { Title = "Average IA[%]" });
            ave.Add(new LineSeries() { Title = "Average IB[%]" });
            ave.Add(new LineSeries() { Title = "Average IC[%]" });
            ave.Add(new LineSeries() { Title = "Average U[%]" });

            total[0].Color = OxyColors.Red;
            total[1].Color = OxyColors.Green;
            total[2].Color = OxyColors.Blue;
            total[3].Color = OxyColors.Orange;

            total[0].StrokeThickness = 1;
            total[1].StrokeThickness = 1;
            total[2].StrokeThickness = 1;
            total[3].StrokeThickness = 1;



            // Example with ChannelsUsed 2, CurrMeasRange 100, DCMeasRange 1000, phase A samples 10
            // and 20, DC samples 50 and 60: tmpa = 15, total_a = 30 * 100 * 0.01 = 30, tmpud = 55,
            // total_ua = 110 * 1000 / 200 = 550.
            for (int i = 0; i < ia[0].Points.Count; i++)//Suma ia ib ic
            {
                double total_a = 0, total_b = 0, total_c = 0, total_ua = 0;
                double tmpa, tmpb, tmpc, tmpud;
                for (int count = 0; count < ChannelsUsed; count++)
                {
                    total_a += ia[count].Points[i].Y;
                    total_b += ib[count].Points[i].Y;
                    total_c += ic[count].Points[i].Y;
                    total_ua += uc[count].Points[i].Y;
                }
                tmpa = total_a / ChannelsUsed;
                tmpb = total_b / ChannelsUsed;
                tmpc = total_c / ChannelsUsed;
                tmpud = total_ua / ChannelsUsed;
                // The averages are taken before this scaling, so ave keeps the raw percentage
                // units while total holds the scaled sums; the voltage line divides by the channel
                // count and so yields a mean, not a sum.
                total_a = total_a * CurrMeasRange * 0.01;
                total_b = total_b * CurrMeasRange * 0.01;
                total_c = total_c * CurrMeasRange * 0.01;
                total_ua = (total_ua * DCMeasRange) / (ChannelsUsed * 100);

                total[0].Points.Add(new DataPoint(ia[0].Points[i].X, total_a));
                total[1].Points.Add(new DataPoint(ib[0].Points[i].X, total_b));
                total[2].Points.Add(new DataPoint(ic[0].Points[i].X, total_c));
                total[3].Points.Add(new DataPoint(uc[0].Points[i].X, total_ua));

                // ave is read again further on as the reference for the per-channel deviation
                // series, so it must be filled before that loop.
                ave[0].Points.Add(new DataPoint(ia[0].Points[i].X, tmpa));
                ave[1].Points.Add(new DataPoint(ib[0].Points[i].X, tmpb));
                ave[2].Points.Add(new DataPoint(ic[0].Points[i].X, tmpc));
                ave[3].Points.Add(new DataPoint(uc[0].Points[i].X, tmpud));

            }

            sum_per = new List<LineSeries>();
            LineSeries total_per = new LineSeries() { Title = "I sum tot [%]" };
            total_per.StrokeThickness = 1;

            // Per channel, adds the three phase samples at each time point without scaling; the
            // all-channel total is appended last, so sum_per ends up with ChannelsUsed + 1 series
            // and that last index is the total.
            for (int j = 0; j < ChannelsUsed; j++)//suma procentowa
            {
                sum_per.Add(new LineSeries() { Title = "I sum " + (j + 1) + "[%]" });
                sum_per[j].StrokeThickness = 1;
                double tmp = 0;
                for (int i = 0; i < ia[0].Points.Count; i++)
                {
                    tmp = ia[j].Points[i].Y + ib[j].Points[i].Y + ic[j].Points[i].Y;
                    sum_per[j].Points.Add(new DataPoint(ia[0].Points[i].X, tmp));
                }
            }
            // Adds the channel sums sample by sample; example: channel sums 40 and 55 at one time
            // give 95 in the total series.
            for (int i = 0; i < ia[0].Points.Count; i++)
            {
                double tmp_tot = 0;
                for (int j = 0; j < ChannelsUsed; j++)
                    tmp_tot += sum_per[j].Points[i].Y;
                total_per.Points.Add(new DataPoint(sum_per[0].Points[i].X, tmp_tot));
            }
            sum_per.Add(total_per);

            sum_filt = new List<LineSeries>();
            LineSeries total_filt = new LineSeries() { Title = "I sum tot filt [%]" };
            total_filt.StrokeThickness = 1;
            // The outer power of 1 leaves the value unchanged, so the smoothing factor is 0.5
            // raised to FiltTime: FiltTime 0 gives 1 (no smoothing), FiltTime 2 gives 0.25.
            double timeConstant = Math.Pow(Math.Pow(0.5, FiltTime), 1);

            for (int i = 0; i < ChannelsUsed; i++)
            {
                sum_filt.Add(new LineSeries() { Title = "I sum " + (i + 1) + "[%]" });
                sum_filt[i].StrokeThickness = 1;
                // Seeds the filter with the first unfiltered sample, so the output starts at the
                // input value rather than at zero.
                sum_filt[i].Points.Add(new DataPoint(sum_per[i].Points[0].X, sum_per[i].Points[0].Y));
                double tmp = 0;
                for (int j = 1; j < ia[0].Points.Count; j++)
                {
                    // First-order exponential smoothing: new = prev + factor * (input - prev).
                    // Example with factor 0.25, prev 0 and input 100: 0 + 0.25 * 100 = 25, and the
                    // next step with input 100 gives 43.75.
                    tmp = (timeConstant * (sum_per[i].Points[j].Y - sum_filt[i].Points[j - 1].Y)) + sum_filt[i].Points[j - 1].Y;
                    sum_filt[i].Points.Add(new DataPoint(sum_per[0].Points[j].X, tmp));
                }
            }


            // Sums the filtered channels rather than filtering the raw total; both give the same
            // result because the filter is linear and every channel starts from its own first
            // sample.
            for (int i = 0; i < ia[0].Points.Count; i++)
            {
                double tmp_tot = 0;
                for (int j = 0; j < ChannelsUsed; j++)
                    tmp_tot += sum_filt[j].Points[i].Y;
                total_filt.Points.Add(new DataPoint(sum_filt[0].Points[i].X, tmp_tot));
            }
            sum_filt.Add(total_filt);

            sum_si = new List<LineSeries>();
            LineSeries total_si = new LineSeries() { Title = "I sum tot" };
            total_si.StrokeThickness = 1;

            // Runs one step past the channel count so the last pass converts sum_per's total
            // series, titled in amperes; each value is percent * 0.01 * CurrMeasRange, for example
            // 95 with range 200 gives 190.
            for (int i = 0; i < (ChannelsUsed + 1); i++)
            {
                if (i == ChannelsUsed)
                    sum_si.Add(new LineSeries() { Title = "I sum tot [A]" });
                else
                    sum_si.Add(new LineSeries() { Title = "I sum " + (i + 1) + "[A]" });
                sum_si[i].StrokeThickness = 1;
                double tmp = 0;
                // Starts at the second sample, so every sum_si series holds one point fewer than
                // its sum_per source.
                for (int j = 1; j < ia[0].Points.Count; j++)
                {
                    tmp = (sum_per[i].Points[j].Y * 0.01 * CurrMeasRange);
                    sum_si[i].Points.Add(new DataPoint(sum_per[0].Points[j].X, tmp));
                }
            }

            phaseDifA = new List<LineSeries>();
            phaseDifB = new List<LineSeries>();
            phaseDifC = new List<LineSeries>();
            DCDiff = new List<LineSeries>();
            for (int i = 0; i < ChannelsUsed; i++)
            {
                phaseDifA.Add(new LineSeries() { Title = string.Format("A{0} diff", i + 1) });
                phaseDifB.Add(new LineSeries() { Title = string.Format("B{0} diff", i + 1) });
                phaseDifC.Add(new LineSeries() { Title = string.Format("C{0} diff", i + 1) });
                DCDiff.Add(new LineSeries() { Title = string.Format("UC{0} diff", i + 1) });

                phaseDifA[i].StrokeThickness = 1;
                phaseDifB[i].StrokeThickness = 1;
                phaseDifC[i].StrokeThickness = 1;
                DCDiff[i].StrokeThickness = 1;
            }
            // For each time point and channel, stores average minus channel value, so a channel
            // above the mean shows a negative deviation; example: average 15 and channel 20 give
            // -5.
            for (int i = 0; i < ia[0].Points.Count; i++)
            {
                double a_Value, b_Value, c_Value, u_Value;
                a_Value = b_Value = c_Value = u_Value = 0;
                for (int j = 0; j < ChannelsUsed; j++)
                {
                    a_Value = ave[0].Points[i].Y - ia[j].Points[i].Y;
                    b_Value = ave[1].Points[i].Y - ib[j].Points[i].Y;
                    c_Value = ave[2].Points[i].Y - ic[j].Points[i].Y;
                    u_Value = ave[3].Points[i].Y - uc[j].Points[i].Y;
                    
                    phaseDifA[j].Points.Add(new DataPoint(ia[0].Points[i].X, a_Value));
                    phaseDifB[j].Points.Add(new DataPoint(ib[0].Points[i].X, b_Value));
                    phaseDifC[j].Points.Add(new DataPoint(ic[0].Points[i].X, c_Value));
                    DCDiff[j].Points.Add(new DataPoint(uc[0].Points[i].X, u_Value));
                }
            }
            for (int i = 0; i < ChannelsUsed; i++)
            {
                // Appends min and max to the legend title of the phase series only; the DC
                // deviation titles stay unchanged.
                phaseDifA[i].Title += string.Format("\nMin value = {0:F3}%\nMax value = {1:F3}%", FindMinValue(phaseDifA[i]), FindMaxValue(phaseDifA[i]));
                phaseDifB[i].Title += string.Format("\nMin value = {0:F3}%\nMax value = {1:F3}%", FindMinValue(phaseDifB[i]), FindMaxValue(phaseDifB[i]));
                phaseDifC[i].Title += string.Format("\nMin value = {0:F3}%\nMax value = {1:F3}%", FindMinValue(phaseDifC[i]), FindMaxValue(phaseDifC[i]));
            }

            // Fresh temperature lists with one empty series per channel; CalculateTemperatures
            // indexes them by channel, so they must exist before it is called.
            IGBTNTC_temp_U = new List<LineSeries>();
            IGBTNTC_temp_V = new List<LineSeries>();
            IGBTNTC_temp_W = new List<LineSeries>();
            BINT_temp = new List<LineSeries>();
            BDPS_temp = new List<LineSeries>();
            External_temp_1 = new List<LineSeries>();
            External_temp_2 = new List<LineSeries>();
            External_temp_3 = new List<LineSeries>();
            IGBT_temp = new List<LineSeries>();
            PCB_temp = new List<LineSeries>();
            for (int i = 0; i < ChannelsUsed; i++)
            {
                IGBTNTC_temp_U.Add(new LineSeries() { Color = OxyColors.Red, StrokeThickness = 1, Title = string.Format("IGBT NTC U {0}", i + 1) });
                IGBTNTC_temp_V.Add(new LineSeries() { Color = OxyColors.Green, StrokeThickness = 1, Title = string.Format("IGBT NTC V {0}", i + 1) });
                IGBTNTC_temp_W.Add(new LineSeries() { Color = OxyColors.Blue, StrokeThickness = 1, Title = string.Format("IGBT NTC W {0}", i + 1) });
                BINT_temp.Add(new LineSeries() { Color = OxyColors.Cyan, StrokeThickness = 1, Title = string.Format("BINT temp {0}", i + 1) });
                BDPS_temp.Add(new LineSeries() { Color = OxyColors.DarkSalmon, StrokeThickness = 1, Title = string.Format("BDPS temp {0}", i + 1) });
                External_temp_1.Add(new LineSeries() { Color = OxyColors.Red, StrokeThickness = 1, Title = string.Format("Temp X6 {0}", i + 1) });
                External_temp_2.Add(new LineSeries() { Color = OxyColors.Green, StrokeThickness = 1, Title = string.Format("Temp X7 {0}", i + 1) });
                External_temp_3.Add(new LineSeries() { Color = OxyColors.Blue, StrokeThickness = 1, Title = string.Format("Temp X10 {0}", i + 1) });
                IGBT_temp.Add(new LineSeries() { Color = OxyColors.Blue, StrokeThickness = 1, Title = string.Format("IGBT Temp CH{0}", i + 1) });
                PCB_temp.Add(new LineSeries() { Color = OxyColors.Crimson, StrokeThickness = 1, Title = string.Format("ExtraMeas CH{0}", i + 1) });
            }
            // Temperatures come last because the lists it fills are created just above; calling
            // CalculateTemperatures alone reuses whatever lists the last Calculate left behind.
            CalculateTemperatures(ChannelsUsed);
        }
        public void CalculateTemperatures(int ChannelsUsed)
        {
            // debugIndexDiff is chosen from the revision and then kept for every channel and frame
            // scanned in this call.
            VAPSRevision = 0;
            int debugIndexDiff = 0;

            for (int i = 0; i < ChannelsUsed; i++)
            {
                int j;
                // Walks the debug stream looking for a frame; the loop stops as soon as fewer than
                // six values remain from j, because a frame header needs j through j + 5.
                for (j = 0; j < debug[i].Points.Count; j++)
                {
                    //get VAPS revision
                    if (debug[i].Points.Count <= j + 5) //not enough data to read
                        break;

                    // Only a match of all four marker values in a row starts a frame; any other
                    // position is skipped one value at a time.
                    if ((debug[i].Points[j].Y != 0x56) ||
                        (debug[i].Points[j + 1].Y != 0x41) ||
                        (debug[i].Points[j + 2].Y != 0x50) ||
                        (debug[i].Points[j + 3].Y != 0x53))
                        continue;

                    if (VAPSRevision == 0)
                    {
                        // The two values after the marker are combined as a 16-bit number, high
                        // part first; example: values 0x10 and 0x04 give 0x1004.
                        VAPSRevision = (((uint)debug[i].Points[j + 4].Y) << 8) + ((uint)debug[i].Points[j + 5].Y);

                        // 0x1004 is above 0x1003, so fields are read four positions further on and
                        // frames are treated as four values longer; 0x1003 or lower keeps the
                        // shorter layout.
                        if (VAPSRevision > 0x1003)
                            debugIndexDiff = 4;
                        else
                            debugIndexDiff = 0;
                    }

                    double tmp;

                    // Only the longer layout carries these two extra readings, and both are read
                    // only when the frame reaches at least j + 9.
                    if ((debugIndexDiff == 4) && (debug[i].Points.Count > j + 9))
                    {
                        // Converts the raw value with a cubic polynomial; the same polynomial is
                        // applied to the reading at j + 6 for IGBT_temp.
                        double val_PCB = debug[i].Points[j + 9].Y;
                        double val = 9.566e-09 * Math.Pow(val_PCB, 3) + (-5.3703061e-05) * Math.Pow(val_PCB, 2) + 0.12473536094 * val_PCB + (-38.474872115635);//outputs very correct results//10k 3480
                        PCB_temp[i].Points.Add(new DataPoint(debug[i].Points[j + 9].X, val));

                        val_PCB = debug[i].Points[j + 6].Y;
                        val = 9.566e-09 * Math.Pow(val_PCB, 3) + (-5.3703061e-05) * Math.Pow(val_PCB, 2) + 0.12473536094 * val_PCB + (-38.474872115635);//outputs very correct results//10k 3480
                        IGBT_temp[i].Points.Add(new DataPoint(debug[i].Points[j + 6].X, val));
                    }

                    // q is the field offset inside the frame after the layout shift; only offsets
                    // 7 to 11 and 14 to 16 produce output, and the others are passed over.
                    for (int q = 0; q < 17; q++)
                    {
                        // Stops reading fields at the end of the stream, so a cut-off final frame
                        // can still add points for its leading fields.
                        if (debug[i].Points.Count <= j + q + debugIndexDiff)//end of data
                            break;
                        switch (q)
                        {
                            case 7://NTC IGBT U
                                tmp = debug[i].Points[j + q + debugIndexDiff].Y;
                                // Cubic fit from raw value to the plotted temperature; the same
                                // fit is used for all three NTC phases.
                                tmp = (-1.4138 * 1e-8 * Math.Pow(tmp, 3) + 8.0556042 * 1e-5 * Math.Pow(tmp, 2) - (0.180005650991 * tmp) + 202.646643963159);
                                IGBTNTC_temp_U[i].Points.Add(new DataPoint(debug[i].Points[j + q + debugIndexDiff].X, tmp));
                                break;
                            case 8://NTC IGBT V
                                tmp = debug[i].Points[j + q + debugIndexDiff].Y;
                                tmp = (-1.4138 * 1e-8 * Math.Pow(tmp, 3) + 8.0556042 * 1e-5 * Math.Pow(tmp, 2) - (0.180005650991 * tmp) + 202.646643963159);
                                IGBTNTC_temp_V[i].Points.Add(new DataPoint(debug[i].Points[j + q + debugIndexDiff].X, tmp));
                                break;
                            case 9://NTC IGBT W
                                tmp = debug[i].Points[j + q + debugIndexDiff].Y;
                                tmp = (-1.4138 * 1e-8 * Math.Pow(tmp, 3) + 8.0556042 * 1e-5 * Math.Pow(tmp, 2) - (0.180005650991 * tmp) + 202.646643963159);
                                IGBTNTC_temp_W[i].Points.Add(new DataPoint(debug[i].Points[j + q + debugIndexDiff].X, tmp));
                                break;
                            case 10://BINT
                                tmp = debug[i].Points[j + q + debugIndexDiff].Y;
                                // Linear conversion, example: raw 1000 gives -45 + 157.4 = 112.4.
                                tmp = (-0.045 * tmp + 157.4);
                                BINT_temp[i].Points.Add(new DataPoint(debug[i].Points[j + q + debugIndexDiff].X, tmp));
                                break;
                            case 11://TPX_6_TEMP
                                tmp = debug[i].Points[j + q + debugIndexDiff].Y;
                                tmp = (2.62541308466316E-08 * Math.Pow(tmp, 3) - 0.000123680659762408 * Math.Pow(tmp, 2) + 0.222719797971731 * tmp - 79.6326010276603); //Y = 2.62541308466316E-08x3 - 0.000123680659762408x2 + 0.222719797971731x - 79.6326010276603
                                External_temp_1[i].Points.Add(new DataPoint(debug[i].Points[j + q + debugIndexDiff].X, tmp));
                                break;
                            case 14://TPX_7_TEMP
                                tmp = debug[i].Points[j + q + debugIndexDiff].Y;
                                tmp = (2.62541308466316E-08 * Math.Pow(tmp, 3) - 0.000123680659762408 * Math.Pow(tmp, 2) + 0.222719797971731 * tmp - 79.6326010276603); //Y = 2.62541308466316E-08x3 - 0.000123680659762408x2 + 0.222719797971731x - 79.6326010276603
                                External_temp_2[i].Points.Add(new DataPoint(debug[i].Points[j + q + debugIndexDiff].X, tmp));
                                break;
                            case 15://TPX_10_TEMP
                                tmp = debug[i].Points[j + q + debugIndexDiff].Y;
                                tmp = (2.62541308466316E-08 * Math.Pow(tmp, 3) - 0.000123680659762408 * Math.Pow(tmp, 2) + 0.222719797971731 * tmp - 79.6326010276603); //Y = 2.62541308466316E-08x3 - 0.000123680659762408x2 + 0.222719797971731x - 79.6326010276603
                                External_temp_3[i].Points.Add(new DataPoint(debug[i].Points[j + q + debugIndexDiff].X, tmp));
                                break;
                            case 16://BDPS
                                tmp = debug[i].Points[j + q + debugIndexDiff].Y;
                                tmp = (-2.4122214538483E-08 * Math.Pow(tmp, 3) + 0.000153376510614837 * Math.Pow(tmp, 2) - 0.357800049294316 * tmp + 407.86563561502);
                                BDPS_temp[i].Points.Add(new DataPoint(debug[i].Points[j + q + debugIndexDiff].X, tmp));
                                break;
                            default:
                                break;
                        }
                    }

                    // Jumps past the frame body; together with the loop's own increment the scan
                    // resumes 17 or 21 values after the frame start.
                    if (debugIndexDiff == 0)
                        j += 16;
                    else
                        j += 20;
                }
            }
        }
        /// <summary>
        /// max starts at 0, so a series that never goes above zero returns 0; the loop stops before
        /// the last point, so that point is never compared.
        /// </summary>
        public double FindMaxValue(LineSeries values)
        {
            double max = 0;
            for (int i = 0; i < values.Points.Count - 1; i++)
            {

                if (values.Points[i].Y > max)
                    max = values.Points[i].Y;
            }

            return max;
        }
        /// <summary>
        /// Mirror of FindMaxValue: min starts at 0, so a series that never goes below zero returns
        /// 0, and the last point is left out.
        /// </summary>
        public double FindMinValue(LineSeries values)
        {
            double min = 0;
            for (int i = 0; i < values.Points.Count - 1; i++)
            {

                if (values.Points[i].Y < min)
                    min = values.Points[i].Y;
            }

            return min;
        }

        /// <summary>
        /// Reads only the first data row and returns the zero-based index of the first module whose
        /// column at noCommLatchIndex parses to 1, which equals the number of modules before it;
        /// example: flags 0, 0, 1 give 2.
        /// </summary>
        public int GetNumberOfChannels(CsvDocument doc, int numberOfModules)
        {
            for (int i = 0; i < numberOfModules; i++)
            {
                // The comparison is exact float equality, so "1", "1.0" and "1,0" match, while a
                // value that fails to parse becomes NaN and never matches.
                if (ParseFloat(doc.Items[0][doc.noCommLatchIndex[i]]) == 1)
                    return i;
            }

            return 12; //Should never happend
        }

        /// <summary>
        /// Rebuilds every input list from the document; each module owns four value columns
        /// starting at chFirstIndex, in the order ia, ib, ic, uc, and column 0 of every row is the
        /// time.
        /// </summary>
        public void Load_data(CsvDocument doc, int numberOfModules)
        {
            ia = new List<LineSeries>(); ib = new List<LineSeries>(); ic = new List<LineSeries>(); uc = new List<LineSeries>();
            statesA = new List<LineSeries>(); statesB = new List<LineSeries>(); statesC = new List<LineSeries>();
            debug = new List<LineSeries>();

            // BAMUChnl is one-based, and zero or less means there is no BAMU module.
            if (doc.BAMUChnl > 0)
            {
                BAMU = true;
            }
            else
                BAMU = false;

            // Creates series only for non-BAMU modules, in module order, so list indexes are
            // compacted and no longer equal module numbers once a BAMU module has been skipped.
            for (int i = 0; i < numberOfModules; i++)
            {//rysowanie
                if (doc.BAMUChnl != i + 1 || BAMU == false)
                {
                    ia.Add(new LineSeries() { Color = OxyColors.Red, StrokeThickness = 1, Title = doc.Headers[doc.chFirstIndex[i]] });
                    ib.Add(new LineSeries() { Color = OxyColors.Green, StrokeThickness = 1, Title = doc.Headers[doc.chFirstIndex[i] + 1] });
                    ic.Add(new LineSeries() { Color = OxyColors.Blue, StrokeThickness = 1, Title = doc.Headers[doc.chFirstIndex[i] + 2] });
                    uc.Add(new LineSeries() { Color = OxyColors.Orange, StrokeThickness = 1, Title = doc.Headers[doc.chFirstIndex[i] + 3] });
                    statesA.Add(new LineSeries() { Color = OxyColors.Red, StrokeThickness = 1, Title = string.Format("State A CH{0}", i + 1) });
                    statesB.Add(new LineSeries() { Color = OxyColors.Green, StrokeThickness = 1, Title = string.Format("State B CH{0}", i + 1) });
                    statesC.Add(new LineSeries() { Color = OxyColors.Blue, StrokeThickness = 1, Title = string.Format("State C CH{0}", i + 1) });
                    debug.Add(new LineSeries());
                }
            }

            // k counts BAMU modules already skipped, so i - k maps the module number to its
            // compacted list index; example: 4 modules with BAMUChnl 2 put modules 1, 3 and 4 at
            // indexes 0, 1 and 2.
            int k = 0;
            for (int i = 0; i < numberOfModules; i++)
            {
                if (doc.BAMUChnl == i + 1 && BAMU == true)
                    k++;
                else
                {
                    foreach (string[] item in doc.Items)
                    {
                        float t = ParseFloat(item[0]);
                        float a = ParseFloat(item[doc.chFirstIndex[i]]);
                        float b = ParseFloat(item[doc.chFirstIndex[i] + 1]);
                        float c = ParseFloat(item[doc.chFirstIndex[i] + 2]);
                        float u = ParseFloat(item[doc.chFirstIndex[i] + 3]);
                        // The debug column is hex text; a value that Convert.ToUInt32 cannot parse
                        // as base 16 throws and ends the load part-way.
                        uint debug_ = ParseHex(item[doc.debugIndex[i]]);

                        ia[i - k].Points.Add(new DataPoint(t, a));
                        ib[i - k].Points.Add(new DataPoint(t, b));
                        ic[i - k].Points.Add(new DataPoint(t, c));
                        uc[i - k].Points.Add(new DataPoint(t, u));
                        debug[i - k].Points.Add(new DataPoint(t, debug_));
                    }
                }
            }

            // The BAMU module gets only the three phase series, appended last; its points go to
            // index numberOfModules - 1, which is the next free index after the numberOfModules -
            // 1 regular modules.
            if (BAMU == true)
            {
                ia.Add(new LineSeries() { Color = OxyColors.Red, StrokeThickness = 1, Title = doc.Headers[doc.chFirstIndex[doc.BAMUChnl - 1]] });
                ib.Add(new LineSeries() { Color = OxyColors.Green, StrokeThickness = 1, Title = doc.Headers[doc.chFirstIndex[doc.BAMUChnl - 1] + 1] });
                ic.Add(new LineSeries() { Color = OxyColors.Blue, StrokeThickness = 1, Title = doc.Headers[doc.chFirstIndex[doc.BAMUChnl - 1] + 2] });
                foreach (string[] item in doc.Items)
                {
                    float time = ParseFloat(item[0]);
                    float v1 = ParseFloat(item[doc.chFirstIndex[doc.BAMUChnl - 1]]);
                    float v2 = ParseFloat(item[doc.chFirstIndex[doc.BAMUChnl - 1] + 1]);
                    float v3 = ParseFloat(item[doc.chFirstIndex[doc.BAMUChnl - 1] + 2]);
                    ia[numberOfModules - 1].Points.Add(new DataPoint(time, v1));
                    ib[numberOfModules - 1].Points.Add(new DataPoint(time, v2));
                    ic[numberOfModules - 1].Points.Add(new DataPoint(time, v3));
                }
                // Sets the line style explicitly on the three BAMU series.
                ia[numberOfModules - 1].LineStyle = LineStyle.Solid;
                ib[numberOfModules - 1].LineStyle = LineStyle.Solid;
                ic[numberOfModules - 1].LineStyle = LineStyle.Solid;
            }
        }
        /// <summary>
        /// Returns NaN instead of throwing for null or unparsable text, so bad cells show up as NaN
        /// points rather than stopping the load.
        /// </summary>
        public float ParseFloat(string s)
        {
            if (s == null) return float.NaN;
            // Turns a decimal comma into a point before invariant-culture parsing, so "3,5" and
            // "3.5" both give 3.5.
            s = s.Replace(',', '.');
            if (float.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out float val))
                return val;
            return float.NaN;
        }

        public uint ParseHex(string hex)
        {
            if (hex == null) return 0;
            // Base-16 conversion; Convert.ToUInt32 also accepts a leading "0x", and null returns 0
            // before the call is made.
            return Convert.ToUInt32(hex, 16);
        }
    }
}
