namespace Core.Lib.Business.CyvoFen
{
    /// <summary>
    /// Setting keys and log texts of the cloud sign-in window.
    /// </summary>
    public static class Constants
    {
        public static class CyvoFenAuth
        {
            public static class Config
            {
                /// <summary>Settings key of the sign-in (pairing) page address.</summary>
                public const string S_PairingUrl = "CyvoFenPairingUrl";
            }
        }

        public static class Messages
        {
            public const string InitializeWebView = "Initializing the sign-in web view";
            public const string NavigationCompleted = "Sign-in page navigation completed";
            public const string AuthView_Closing = "Closing the sign-in view failed: ";
        }
    }
}
