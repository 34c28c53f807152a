/*
 * Fixes the legend's column order, numbered 0 to 12 without gaps, so each value can serve as a
 * column index.
 */
namespace MonCtrlLib
{
    enum LegendColumn
    {
        name = 0,
        pen = 1,
        visible = 2,
        mask = 3,
        showScale = 4,
        min = 5,
        max = 6,
        left = 7,
        right = 8,
        y2y1 = 9,
        x2x1 = 10,
        alarmLow = 11,
        alarmHigh = 12
    }
}
