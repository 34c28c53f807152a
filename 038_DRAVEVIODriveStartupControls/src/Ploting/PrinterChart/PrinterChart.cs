/*
 * Holds a WinForms Chart together with a comments string and a list of legend entries pairing a
 * string with a color, and disposes that chart when it is itself disposed. The shared Empty
 * instance has a null chart, an empty comment and an empty legend list. Dispose works at most once
 * and clears the Chart reference.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows.Forms.DataVisualization.Charting;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;

namespace DRAVEVIO.DriveStartup.Controls.Ploting.PrinterChart
{
    public class PrinterChart : IDisposable
    {
        /// <summary>
        /// Set in the finally block, so a second Dispose call returns early even if Chart.Dispose
        /// threw the first time.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Built by the static constructor with no chart, so disposing it only sets the disposed
        /// flag.
        /// </summary>
        public static PrinterChart Empty;

        public virtual Chart Chart
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PrinterChart(Chart chart, string comments)
        {
            Chart = chart;
            Comments = comments;
            // Starts as an empty list so callers can add entries straight away without a null
            // check.
            LegendItems = new List<Tuple<string, Color>>();
        }

        public virtual string Comments
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public virtual List<Tuple<string, Color>> LegendItems
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static PrinterChart()
        {
            Empty = new PrinterChart(null, string.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            try
            {
                // Needed because Empty, and any instance built with a null chart, has nothing to
                // dispose.
                if (Chart != null)
                {
                    Chart.Dispose();
                }

                // After disposal the Chart getter returns null.
                Chart = null;
            }
            finally
            {
                _disposed = true;
            }
        }
    }
}
