/*
 * A mixer node with one output pin that marks which pins lie on the default line. With no default
 * input index, all inputs follow the node's own state. Otherwise only the selected input does, and
 * every output pin follows that state.
 */
using System.Windows;
using System;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// Interaction logic for MixerControl.xaml
    /// </summary>
    public partial class MixerControl : GraphHostControl
    {
        public MixerControl() : base()
        {
            InitializeComponent();

            // The XAML-defined outPin is registered as an output so UpdateInternalVisuals reaches
            // it.
            OutputPins.Add(outPin);
        }

        public override void UpdateInternalVisuals()
        {
            for (Int32 index = 0; index < InputPins.Count; index++)
            {
                // Example: three inputs, DefaultInputIndex 1, IsInDefaultLine true gives pins 0
                // and 2 false and pin 1 true. An index of 3 or more matches no pin, so every input
                // becomes false.
                if (DefaultInputIndex < 0 || DefaultInputIndex == index)
                {
                    InputPins[index].IsDefaultPin = IsInDefaultLine;
                }
                else
                {
                    InputPins[index].IsDefaultPin = false;
                }
            }
            for (Int32 index = 0; index < OutputPins.Count; index++)
            {
                OutputPins[index].IsDefaultPin = IsInDefaultLine;
            }
        }
    }
}
