namespace Core.Modules.StatusWindow.View
{
    /// <summary>
    /// The modal message box that shows one of the drive's information texts (licences, options).
    /// </summary>
    public class ApplicationInfoView : Core.UserControls.Dialogs.TorvimexMessageBox
    {
        public ApplicationInfoView(string text)
        {
            MessageText = text;
        }
    }
}
