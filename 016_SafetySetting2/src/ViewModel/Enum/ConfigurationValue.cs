namespace SafetySetting2.ViewModel.Enum
{
    // Names of the SMS card's parameters in its Parameter attributes; their group and index are not
    // in the tree (see ParameterAttribute).
    public enum ConfigurationValueGroup
    {
        Protection,
        SmsSetting
    }

    public enum ConfigurationValueIdentifier
    {
        LimitNegative,
        LimitPositive,
        MonitoringMethod,
        TripLimitNegative,
        TripLimitPositive
    }
}
