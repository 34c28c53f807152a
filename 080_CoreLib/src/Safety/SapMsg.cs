namespace Core.Lib.Safety
{
    /// <summary>
    /// Result codes from the safety module. Each operation has an OK code at an even value and a
    /// FAIL code one above it, for example 4 and 5. 255 is a general failure.
    /// </summary>
    public enum SapMsg
    {
        SAP_TUCSO_PASSWD_OK = 0,
        SAP_TUCSO_PASSWD_FAIL = 1,
        SAP_TUCSO_PASSWD_CHANGE_OK = 2,
        SAP_TUCSO_PASSWD_CHANGE_FAIL = 3,
        SAP_TUCSO_PARS_VALID_OK = 4,
        SAP_TUCSO_PARS_VALID_FAIL = 5,
        SAP_TUCSO_PARS_INVALID_OK = 6,
        SAP_TUCSO_PARS_INVALID_FAIL = 7,
        SAP_TUCSO_STARTUP_OK = 8,
        SAP_TUCSO_STARTUP_FAIL = 9,
        SAP_TUCSO_FILE_TRANS_OK = 10,
        SAP_TUCSO_FILE_TRANS_FAIL = 11,
        SAP_TUCSO_LANG_FILE_OK = 12,
        SAP_TUCSO_LANG_FILE_FAIL = 13,
        SAP_TUCSO_CMD_OK = 14,
        SAP_TUCSO_CMD_FAIL = 15,
        SAP_TUCSO_REQ_OK = 16,
        SAP_TUCSO_REQ_FAIL = 17,
        SAP_RET_FAIL = 255,
        // No message was waiting in the safety module (the firmware manager reads until it gets this).
        no_msg_read,
    }
}
