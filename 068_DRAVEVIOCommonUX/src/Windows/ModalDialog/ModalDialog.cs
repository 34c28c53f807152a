namespace DRAVEVIO.CommonUX.Windows.ModalDialog
{
    /// <summary>
    /// Base of the dialogs shown over an owner window (message box, about box).
    /// </summary>
    public class ModalDialog : Controls.Window.Window
    {
    }
}
