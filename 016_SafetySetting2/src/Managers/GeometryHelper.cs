/*
 * Solves and builds straight lines stored as coefficients A, B and C of A·x + B·y + C = 0.
 * GetLineCrossingTwoPoints turns two distinct OxyPlot or WPF points into such coefficients.
 * CalculateX and CalculateY then read one coordinate from the other, returning NaN when there is
 * no single answer.
 */
using OxyPlot;
using SafetySetting2.Interfaces;
using SafetySetting2.Models;
using System.Windows;

namespace SafetySetting2.Managers
{
    internal class GeometryHelper : IGeometryHelper
    {
        public double CalculateX(EquationDefinition equation, double requestedY)
        {
            if (equation == null || ReferenceEquals(equation, EquationDefinition.Empty))
            {
                return double.NaN;
            }

            // An A of zero means the line has no x term, so x cannot be solved from y.
            if (equation.A == 0)
            {
                return double.NaN;
            }

            return (equation.B * requestedY + equation.C) / (equation.A * -1d);
        }

        public double CalculateY(EquationDefinition equation, double requestedX)
        {
            if (equation == null || ReferenceEquals(equation, EquationDefinition.Empty))
            {
                return double.NaN;
            }

            if (equation.B == 0)
            {
                return double.NaN;
            }

            return (equation.A * requestedX + equation.C) / (equation.B * -1d);
        }

        public EquationDefinition GetLineCrossingTwoPoints(DataPoint p1, DataPoint p2)
        {
            return GetLineCrossingTwoPoints(new Point(p1.X, p1.Y), new Point(p2.X, p2.Y));
        }

        public EquationDefinition GetLineCrossingTwoPoints(Point p1, Point p2)
        {
            if (p1.Equals(p2))
            {
                return EquationDefinition.Empty;
            }

            // For (0,0) and (2,2) this gives a = -2, b = 2, c = 0, the line y = x, so
            // CalculateY(1) returns -2 / -2 = 1.
            double a = p1.Y - p2.Y;
            double b = p2.X - p1.X;
            double c = (p1.X - p2.X) * p1.Y + (p2.Y - p1.Y) * p1.X;

            return new EquationDefinition(a, b, c);
        }
    }
}
