namespace Core.Lib.Resources.Properties
{
    /// <summary>
    /// Default captions of the dialog buttons.
    /// </summary>
    public static class Resources
    {
        public const string Common_Button_Ok = "OK";
        public const string Common_Button_Cancel = "Cancel";
    }
}
