/*
 * Draws one printed page of the comparison as a control: a header block with the current time and
 * both drive strings, then column titles and a rule, then one 20-pixel line per parameter from a
 * slice of the shared list. The paginator sizes pages with RowsPerPage and gives each instance a
 * start row and a row count. OnRender reads exactly that slice, so start plus count must stay
 * within the list. Every string goes through FormatedText, so the whole page uses one font and
 * size.
 */
using Compare.View;
using Compare.ViewModel;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Compare
{
    public class PageElement : UserControl
    {
        private int _currentRow;
        private int _rows;
        private string _driveA;
        private string _driveB;
        private List<CompareParameter> parameterList;
        /// <summary>
        /// Only stores the slice bounds and drive strings; all drawing happens later in OnRender.
        /// The margin insets the page by 75 on the left and right and 15 on the top and bottom.
        /// </summary>
        public PageElement(int currentRow, int rows, List<CompareParameter> parameters, string driveA, string driveB)
        {
            #region Init Ui
            Margin = new Thickness(75, 15, 75, 15);

            _currentRow = currentRow;
            _rows = rows;
            parameterList = parameters;
            _driveB = driveB;
            _driveA = driveA;

            #endregion

        }

        public static int RowsPerPage(double height)
        {
            // Reserves 135 pixels for the header and margins and fits 20-pixel rows into the rest:
            // a height of 1056 gives (1056 - 135) / 20 = 46.05, floored to 46. Heights under 155
            // give zero or fewer rows.
            return (int)(Math.Floor((height - 30 - 25 - 80) / (20)));
        }

        protected override void OnRender(DrawingContext dc)
        {
            dc.DrawText(FormatedText("-"), new Point(300, 0));

            // Header lines step down by 20 pixels from Y 25: the time at 25, drive A at 45, drive
            // B at 65, the first titles at 85 and the column titles at 105.
            Point position = new Point(0, 25);
            dc.DrawText(FormatedText(DateTime.Now.ToLocalTime().ToString()), position);
            position.Y += 20;
            dc.DrawText(FormatedText(_driveA), position);
            position.Y += 20;
            dc.DrawText(FormatedText(_driveB), position);
            position.Y += 20;
            dc.DrawText(FormatedText("Name"), position);
            position.X += 410;
            dc.DrawText(FormatedText("Manually modified"), position);
            position.Y += 20;
            position.X = 0;

            dc.DrawText(FormatedText("-"), position);
            position.X += 60;
            dc.DrawText(FormatedText("Difference"), position);
            position.X += 140;
            dc.DrawText(FormatedText("Modified"), position);
            position.X += 160;
            dc.DrawText(FormatedText("Master"), position);
            position.X += 50;
            dc.DrawText(FormatedText("Modified"), position);
            position.X += 160;
            dc.DrawText(FormatedText("Master"), position);
            position.X = 0;
            position.Y += 20;

            // The 2-pixel rule at Y 125 spans the control's Width, so Width must be set before
            // rendering, as the paginator does; data rows start 5 pixels lower, at Y 130.
            dc.DrawRectangle(Brushes.Black, null, new Rect(position, new Size(Width, 2)));
            position.Y += 5;

            // Draws only this page's slice; the X steps put cells at 0, 60, 200, 360, 410 and 570,
            // matching the column titles above.
            for (int i = _currentRow; i < _currentRow + _rows; i++)
            {
                CompareParameter parameter = parameterList[i];

                dc.DrawText(FormatedText(parameter.Key.ToString()), position);
                position.X += 60;

                // A missing Master or Slave leaves its cells blank while X still advances, so
                // later columns stay aligned.
                if (parameter.Master != null)
                {
                    dc.DrawText(FormatedText(parameter.Master.Name.ToString()), position);
                }
                position.X += 140;

                if (parameter.Master != null)
                {
                    dc.DrawText(FormatedText(parameter.Master.Value.ToString()), position);
                }
                position.X += 160;

                if (parameter.Master != null)
                {
                    dc.DrawText(FormatedText(parameter.Master.Unit.ToString()), position);
                }
                position.X += 50;

                if (parameter.Slave != null)
                {
                    dc.DrawText(FormatedText(parameter.Slave.Value.ToString()), position);
                }
                position.X += 160;

                if (parameter.Slave != null)
                {
                    dc.DrawText(FormatedText(parameter.Slave.Unit.ToString()), position);
                }

                position.Y += 20;
                position.X = 0;
            }
        }

        private FormattedText FormatedText(string o)
        {

            // Every string on the page is drawn in Segoe UI at size 14 in black.
            return new FormattedText(o, CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new Typeface("Segoe UI"), 14, Brushes.Black, ExtensionMethods.GetPixelsPerDip(this));
        }
    }
}
