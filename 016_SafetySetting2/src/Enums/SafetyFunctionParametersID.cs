namespace SafetySetting2.Enums
{
    // Names of the safe-speed parameters that the SlsX card names in its Parameter attributes. The
    // group and index each stands for are not in the tree (see ParameterAttribute).
    public enum SafetyFunctionParametersID
    {
        SV_S_EXCEPT_LIMIT,
        SS1_ST_TTIL,
        SV_S_ST_LN_T,
        SV_S_LN_ST_T,
        SV_S_RAMP_MOD_OFF_DELAY,
        SV_S_RAMP_MOD_OFF_ON,
        SS2_T,
        SV_S_SELECT_X,
        SS1_SPEED_SAFEGUARD_VALUE,
        SV_S_ST_DELAY_T
    }

    public enum ChannelType
    {
        Primary,
        Secondary
    }
}
