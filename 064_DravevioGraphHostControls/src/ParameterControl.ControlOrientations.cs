/*
 * Lists where the value box sits relative to the name; Undefined leaves the current stacking
 * untouched.
 */
namespace Dravevio.GraphHost.Controls
{
    public partial class ParameterControl
    {
        public enum ControlOrientations
        {
            Undefined = 0,
            ValueOnRight = 1,
            ValueOnBottom = 2,
            ValueOnLeft = 3,
            ValueOnTop = 4,
        }
    }
}
