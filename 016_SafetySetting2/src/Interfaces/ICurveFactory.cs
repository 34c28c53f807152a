/*
 * Declares builders that return OxyPlot point lists: plain horizontal and vertical segments, and
 * STO, SSE and SLSx time curves shaped by a speed scaling, a time to zero speed and a time axis
 * maximum, with a positive limit added for the SLSx curve.
 */
using System.Collections.Generic;
using OxyPlot;

namespace SafetySetting2.Interfaces
{
    public interface ICurveFactory
    {
        List<DataPoint> BuildHorizontalLine(double xStart, double xEnd, double yValue);
        List<DataPoint> BuildSlsxTimeCurve(double speedScaling, double timeToZeroSpeed, double timeAxisMaximum, double limitPositive);
        List<DataPoint> BuildSseTimeCurve(double speedScaling, double timeToZeroSpeed, double timeAxixMaximum);
        List<DataPoint> BuildStoCurve(double speedScaling, double timeToZeroSpeed, double timeAxixMaximum);
        List<DataPoint> BuildVerticalLine(double yStart, double yEnd, double xValue);
    }
}
