namespace DRAVEVIO.CommonUX.Controls.TextBox
{
    /// <summary>
    /// Text box of the design system; Password reads the entered text when the box serves as a
    /// password field.
    /// </summary>
    public class TextBox : System.Windows.Controls.TextBox
    {
        public string Password
        {
            get => Text;
            set => Text = value;
        }
    }
}
