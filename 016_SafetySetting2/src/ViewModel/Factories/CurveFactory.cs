/*
 * Builds the point lists that OxyPlot series draw: straight horizontal and vertical segments, and
 * speed-over-time curves that fall from a starting speed to a target level by a given time and
 * then stay flat to the end of the time axis. Every method returns a new list, so callers can
 * change the result without affecting later calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using OxyPlot;
using SafetySetting2.Interfaces;
using SafetySetting2.Managers;

namespace SafetySetting2.ViewModel.Factories;

internal class CurveFactory : ICurveFactory {
    public List<DataPoint> BuildHorizontalLine(double xStart,double xEnd,double yValue) {
        return [new DataPoint(xStart,yValue),new DataPoint(xEnd,yValue)];
    }
    public List<DataPoint> BuildSlsxTimeCurve(double speedScaling,double timeToZeroSpeed,double timeAxixMaximum,double limitPositive) {
        // The drop from speedScaling to limitPositive is a straight segment, and the level then
        // holds to timeAxixMaximum; for example 100, 2, 10, 30 gives (0,100), (2,30), (10,30).
        return [new DataPoint(0,speedScaling),new DataPoint(timeToZeroSpeed,limitPositive),new DataPoint(timeAxixMaximum,limitPositive)];
    }
    public List<DataPoint> BuildSseTimeCurve(double speedScaling,double timeToZeroSpeed,double timeAxixMaximum) {
        return [new DataPoint(0,speedScaling),new DataPoint(timeToZeroSpeed,0),new DataPoint(timeAxixMaximum,0)];
    }
    public List<DataPoint> BuildStoCurve(double speedScaling,double timeToZeroSpeed,double timeAxixMaximum) {
        // A zero start speed gives a flat two-point line at zero that ends at timeToZeroSpeed and
        // does not reach timeAxixMaximum.
        if (speedScaling == 0)
	        return [new DataPoint(0,0),new DataPoint(timeToZeroSpeed,0)];
        var controlPoint1 = new Point(0,speedScaling);
        var controlPoint2 = new Point(0,0);
        var endPoint = new Point(timeToZeroSpeed,0);
        // Both control points lie on the vertical axis, so the sampled curve starts at
        // speedScaling and bends toward zero on its way to (timeToZeroSpeed, 0).
        var bezierCurve = new BezierCurve(controlPoint1,controlPoint2,endPoint,5);
        var result = bezierCurve.Points.Select(x => new DataPoint(x.X,x.Y)).ToList();
        // Keeps the curve at zero from timeToZeroSpeed up to the end of the time axis.
        result.Add(new DataPoint(timeAxixMaximum,0));
        return result;
    }
    public List<DataPoint> BuildVerticalLine(double yStart,double yEnd,double xValue) {
        return [new DataPoint(xValue,yStart),new DataPoint(xValue,yEnd)];
    }
}
