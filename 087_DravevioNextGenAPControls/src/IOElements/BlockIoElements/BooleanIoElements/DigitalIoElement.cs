

/*
 * Boolean IO element that adds only two constructors to BooleanIoElement.
 */
namespace Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.BooleanIoElements
{
    public class DigitalIoElement : BooleanIoElement
    {
        public DigitalIoElement()
        {
        }

        public DigitalIoElement(string name, string shortName) : base(name, shortName)
        {
        }

    }
}
