/*
 * Declares the value modes a parameter control can take, with Undefined as the zero default.
 */
namespace Dravevio.GraphHost.Controls
{
    public partial class ParameterControl
    {
        public enum ValueModes
        {
            Undefined = 0,
            Simple = 1,
            FromPredefinedList = 2,
        }
    }
}
