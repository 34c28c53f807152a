/*
 * Lists device information codes with explicit hex values, grouped into blocks.
 * IBaseDrive.GetDeviceInfo takes one of these codes, and its documentation says it returns null on
 * failure.
 */
namespace Core.Lib.BaseClass
{
    public enum DevInfoCode
    {
        /// <summary>
        /// None is zero, so it is the value of an unset DevInfoCode field.
        /// </summary>
        None = 0,

        SERIAL = 0x0001,
        CONTROL_BOARD_SERIAL = 0x0002,
        ControlBoardType = 0x0003,
        ControlBoardVersion = 0x0004,
        DriveControlProfile = 0x0005,
        ResetSoftwareHardware = 0x0006,
        DiUvcdDrivebaseMemoryChipsetType = 0x0007,
        eDI_MODULE_INFO_TEXT = 0x0008,
        eDI_MODULE_INFO_IDS = 0x0009,
        /// <summary>
        /// The software version codes start a second block at 0x68 (104), apart from the basic
        /// device codes 0x01 to 0x09.
        /// </summary>
        SW_VERSION_FW = 0x0068,
        SW_VERSION_BOOTLOADER = 0x0069,
        SW_DCP_VERSION = 0x006A,
        SW_BACKUPRESTORE = 0x006B,

        /// <summary>
        /// The product codes run contiguously from 0xC8 (200) to 0xD3 (211).
        /// </summary>
        PRD_TYPE = 0x00C8,
        PRD_MODEL = 0x00C9,
        PRD_MANUFACTURER = 0x00CA,
        PRD_LOADING_PACKAGE = 0x00CB,
        PRD_TEST_DATE = 0x00CC,
        PRD_COMMISSIONING_DATE = 0x00CD,
        PRD_DESCRIPTION = 0x00CE,
        PRD_NAME = 0x00CF,
        PRD_MRPCODE = 0x00D0,
        PRD_NOMINAL_RATING = 0x00D1,
        PRD_PROTECTION_CLASS = 0x00D2,
        PRD_MANUFACTURING_DATE = 0x00D3,

        /// <summary>
        /// The application codes run from 0xDC to 0xEB, and 0xE8 has no member.
        /// </summary>
        APPL_ENV = 0x00DC,
        APPL_ENV_LIB_VERSIONS = 0x00DD,
        APPL_ENV_LIB_NAMES = 0x00DE,
        APPL_STD_LIB_VERSION = 0x00DF,
        APP_TECH_LIB_VERSION = 0x00E0,
        APP_TECH_LIB_NAME = 0x00E1,
        APPL_PROG_NAME = 0x00E2,
        APPL_PROG_VERSION = 0x00E3,
        APPL_PROG_INDENTIFIER = 0x00E4,
        APPL_DEVICE_TYPE = 0x00E5,
        APPL_TARGET_ID = 0x00E6,
        APPL_DEVICE_VERSION = 0x00E7,
        APPL_IH_PROG_NAME = 0x00E9,
        APPL_IH_PROG_VERSION = 0x00EA,
        APPL_IH_PROG_INDENTIFIER = 0x00EB,

        AP_ENGINE_INTERFACE_VERSION = 0x010B,
        AP_FUNCTION_BLOCK_LIB_VERSION = 0x010C,
        AP_USER_VERSION = 0x010D,

        MAC_ID = 0x0118,
        IPADDR = 0x0119,

        SAFETY_MODULE_TYPE = 0x0190,
        SAFETY_MODULE_VERSION = 0x0191,

        /// <summary>
        /// Later blocks start at 0x10B, 0x118, 0x190, 0x3E8 (1000) and 0xBB8 (3000). Any integer
        /// outside the listed values casts to an unnamed code.
        /// </summary>
        SAP_VERSION = 0x03E8,
        MAX_PARAMETER_REQ_QUEUE = 0x03E9,
        PASS_CODE_PARAMETER = 0x03EA,
        LANGUAGE_PARAMETER = 0x03EB,

        FAULT_LOGGER_VERSION = 0x0BB8,
        DATA_LOGGER_VERSION = 0x0BB9,
    }
}
