/*
 * Decides whether a window rectangle is visible enough on at least one screen rectangle. Each
 * screen is tested on its own and the first one that passes ends the search. A window split evenly
 * over two screens therefore counts as only half visible on each.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Utils {

    public class FormVisibility {

        public static bool Check(Rectangle window, IEnumerable<Rectangle> screens, double minimumVisibilityPercentage = 100.0) {
            if (screens == null) {
                throw new ArgumentException($@"{nameof(screens)} is null");
            }
            if (minimumVisibilityPercentage > 100.0 || minimumVisibilityPercentage < 0.0) {
                throw new ArgumentOutOfRangeException($@"{nameof(minimumVisibilityPercentage)} must be within [0-100]");
            }
            
            //Don't allow 0 size windows
            if (window.Height == 0 || window.Width == 0) {
                // This also keeps the division in CheckScreen from dividing by zero.
                return false;
            }
            
            return screens.Any(sc => CheckScreen(window, sc, minimumVisibilityPercentage));
        }

        private static bool CheckScreen(Rectangle window, Rectangle screen, double minimumVisibilityPercentage) {
            if (screen.Contains(window)) {
                return true;
            }
            
            Rectangle intersection = Rectangle.Intersect(window, screen);

            // Example: a 100x100 window overlapping a screen by 50x100 gives 5000/10000*100 = 50.
            // With no overlap, Intersect yields an empty rectangle and the result is 0.
            double percentageVisible = (((double) intersection.Height*intersection.Width)/((double) window.Height*window.Width))*100.0;

            return minimumVisibilityPercentage <= percentageVisible;
        }
    }
}
