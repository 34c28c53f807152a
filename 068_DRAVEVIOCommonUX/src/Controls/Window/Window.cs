namespace DRAVEVIO.CommonUX.Controls.Window
{
    /// <summary>
    /// Window of the design system; the login and splash dialogs and the modal dialogs build on it.
    /// </summary>
    public class Window : System.Windows.Window
    {
    }
}
