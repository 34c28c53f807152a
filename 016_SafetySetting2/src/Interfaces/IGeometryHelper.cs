/*
 * Declares line geometry: build an EquationDefinition through two OxyPlot or WPF points, then
 * solve it for X or Y.
 */
using SafetySetting2.Models;
using System.Windows;
using OxyPlot;

namespace SafetySetting2.Interfaces;

public interface IGeometryHelper
{
	double CalculateY(EquationDefinition equation, double requestedX);

	double CalculateX(EquationDefinition equation, double requestedY);

	EquationDefinition GetLineCrossingTwoPoints(DataPoint p1, DataPoint p2);

	EquationDefinition GetLineCrossingTwoPoints(Point p1, Point p2);
}
