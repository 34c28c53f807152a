namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Texts of the bit pointer editor: the visibility of a bit row (also the name of the Visible
    /// property), the separator before a bit's name, and a bit's state.
    /// </summary>
    internal static class Res
    {
        public const string Visible = "Visible";
        public const string Hidden = "Hidden";
        public const string Separator = ": ";
        public const string True = "1";
        public const string False = "0";
    }
}
