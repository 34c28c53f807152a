namespace Core.Utils
{
    /// <summary>
    /// Texts of the certificate check: the captions of its Yes and No buttons, and the keys of its
    /// messages in the language files.
    /// </summary>
    internal static class ApplicationResource
    {
        internal static class DialogWindows
        {
            public const string ButtonYes = "Yes";
            public const string ButtonNo = "No";
        }

        internal static class NotificationMessages
        {
            internal static class connectionSettings
            {
                public const string CertificateNotAvailable = "CertificateNotAvailable";
                public const string CertificateNotAvailableMessage = "CertificateNotAvailableMessage";
                public const string ConfirmationMessageCaption = "ConfirmationMessageCaption";
                public const string ConfirmationMessageTitle = "ConfirmationMessageTitle";
                public const string DontShowAgainMessage = "DontShowAgainMessage";
                public const string DontShowAgainTooltip = "DontShowAgainTooltip";
            }
        }
    }
}
