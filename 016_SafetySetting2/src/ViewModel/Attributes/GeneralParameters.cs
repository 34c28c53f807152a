namespace SafetySetting2.ViewModel.Attributes
{
    // Names of the general-settings card's parameters in its Parameter attributes; their group and
    // index are not in the tree (see ParameterAttribute).
    public enum Module
    {
        General
    }

    public enum CatiaParameter
    {
        AckButtonInput,
        MonitoringStartDelay,
        SrmMotorNominalFrequency,
        SrmMotorNominalSpeed,
        AckLogicPowerOn,
        StopCompletedOut,
        TorqueOffIndExtReq,
        TorqueOffIndSafetyLimit,
        TransientMuteTime,
        ZeroSpeedDelayTime,
        ZeroSpeedWithEncoder,
        ZeroSpeedWithoutEncoder
    }
}
