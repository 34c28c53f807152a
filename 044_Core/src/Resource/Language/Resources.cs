namespace Core.Resource.Language
{
    /// <summary>
    /// Keys of texts in the language files, read through ILocalizationProvider.GetTranslation.
    /// </summary>
    public static class Resources
    {
        public const string AzureUpdateCommunicationWaiting = "AzureUpdateCommunicationWaiting";
        public const string AzureUpdateInvalidConfiguration = "AzureUpdateInvalidConfiguration";
    }
}
