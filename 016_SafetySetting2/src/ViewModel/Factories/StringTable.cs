namespace SafetySetting2.ViewModel.Factories
{
    /// <summary>
    /// Keys of the password check texts of the welcome (change password) window.
    /// </summary>
    internal static class StringTable
    {
        public const string NotAgreedPasswords = "NotAgreedPasswords";
        public const string NewPasswordDifferentFromOld = "NewPasswordDifferentFromOld";
    }
}
