/*
 * Declares a NumericIoElement subtype that adds no behavior, with two constructors that only call
 * the base.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Core.BaseClasses;
using System.Windows;
using System.Windows.Controls;

namespace Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.DoubleIoElements
{
    /// <summary>
    /// Analog Ein-/Ausgabeelement.
    /// </summary>
    public class AnalogIoElement : NumericIoElement
    {
        /// <summary>
        /// Runs only the implicit parameterless base constructor.
        /// </summary>
        public AnalogIoElement()
        {
        }

        /// <summary>
        /// Passes both names unchanged to the NumericIoElement constructor.
        /// </summary>
        public AnalogIoElement(string name, string shortName) : base(name, shortName)
        {
        }

    }
}
