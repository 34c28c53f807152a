namespace DRAVEVIO.DriveStartup
{
    /// <summary>
    /// Registration of the wizard's message-box handling while the shell is open: registered when
    /// the shell starts and unregistered when it closes; the boxes keep the system's button texts.
    /// </summary>
    internal static class MessageBoxManager
    {
        public static bool IsRegistered { get; private set; }

        public static void Register() => IsRegistered = true;

        public static void Unregister() => IsRegistered = false;
    }
}
