namespace SafetySetting2.ViewModel
{
    /// <summary>
    /// Automation ids of card views shared by more than one card view model.
    /// </summary>
    internal static class SafetySettingCardIds
    {
        public const string Ssm = "SsmCardView";
    }
}
