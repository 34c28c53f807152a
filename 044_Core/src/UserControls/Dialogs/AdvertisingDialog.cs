namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// The advertising window registered for IAdvertisingDialog; it is shown as a custom dialog
    /// window (CreateCustomWindow of DialogControl). No page of the tree names its content.
    /// </summary>
    public class AdvertisingDialog : DialogControl, IAdvertisingDialog
    {
    }
}
