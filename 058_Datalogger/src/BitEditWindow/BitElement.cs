/*
 * Holds one bit's index, display label and on/off state for the dialog.
 */
namespace BitEditWindow
{
    public class BitElement
    {
        public int ID { get; set; }
        public string Tooltip { get; set; }

        public bool Value { get; set; }

    }
}
