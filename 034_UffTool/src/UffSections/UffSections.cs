/*
 * Declares the numeric vocabulary of UFF sections: section type codes, version ids and check
 * modes, parameter attribute and flag codes, data types, and a record header that packs a
 * parameter's index, group and source bytes with its value type. Nothing here has behaviour, so
 * the numbers are what matter. Members with explicit values keep them. Members left implicit are
 * numbered from zero in declaration order, so inserting or reordering one shifts every later
 * value.
 */
namespace UffTool.UffSections
{
    using System.Runtime.InteropServices;
    using UffTool;
    using UffTool.Sections;

    /// <summary>
    /// Sequential layout keeps the fields in declared order. The three bytes sit at offsets 0 to 2,
    /// and the int-sized DataType is aligned to offset 4, so the marshalled struct takes 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct dataHeader
    {
        public byte ParameterIndex;
        public byte ParameterGroup;
        public byte ParameterSource;
        public ValueDataType DataType;
    }

    public enum ApplType
    {
        normal,
        in_house
    }

    /// <summary>
    /// Numbering starts at 1, so a default CompFunc is 0 and matches no named member.
    /// </summary>
    public enum CompFunc
    {
        EQUAL = 1,
        NOT_EQUAL = 2,
        SIGNED_LESS_THAN = 3,
        UNSIGNED_GREATER_THAN = 4,
        UNSIGNED_LESS_THAN = 5,
        BITWISE_AND = 6,
        NOT = 7
    }

    public enum EventType
    {
        fault,
        warning,
        notice,
        pure_event
    }

    /// <summary>
    /// Bit 0 tells unset (0) from set (1) in each pair, and bit 6 (0x40) marks parameter codes
    /// apart from group codes. In the hd and wp pairs, bit 2 picks wp over hd and bit 1 picks
    /// firmware over menu. For example, param_set_wp_firmware is 0x40 | 0x04 | 0x02 | 0x01 = 0x47.
    /// </summary>
    public enum FlagAttribute
    {
        group_unset_hd_menu = 0,
        group_set_hd_menu = 1,
        group_unset_hd_firmware = 2,
        group_set_hd_firmware = 3,
        param_unset_hd_menu = 0x40,
        param_set_hd_menu = 0x41,
        param_unset_hd_firmware = 0x42,
        param_set_hd_firmware = 0x43,
        param_unset_wp_menu = 0x44,
        param_set_wp_menu = 0x45,
        /// <summary>
        /// 70 is 0x46, written in decimal but fitting the hex run around it.
        /// </summary>
        param_unset_wp_firmware = 70,
        param_set_wp_firmware = 0x47,
        param_unset_no_backup = 0x48,
        param_set_no_backup = 0x49,
        param_unset_checksum = 0x4a,
        param_set_checksum = 0x4b
    }

    internal enum ProcessorType
    {
        TI28xxx,
        TI28yyy,
        MPC8377
    }

    /// <summary>
    /// Values 0 to 7 act on groups and 8 to 14 on parameters. All of them fit in the low four bits,
    /// and bfParProtFlagOp at 0x40 lies clear above them.
    /// </summary>
    public enum SetParAttributeType
    {
        GroupHideProdDiff = 0,
        GroupHideAppl = 1,
        GroupProtHide = 2,
        Reserved_3 = 3,
        Reserved_4 = 4,
        Reserved_5 = 5,
        Reserved_6 = 6,
        Reserved_7 = 7,
        ParHideProdDiff = 8,
        ParHideAppl = 9,
        ParWpApplRef = 10,
        ParWpAppl = 11,
        ParProtHide = 12,
        ParProtWp = 13,
        Reserved_14 = 14,
        /// <summary>
        /// The first parameter attribute: types below it act on groups, types from it on parameters.
        /// </summary>
        SetParameter_Add = ParHideProdDiff,
        bfParProtFlagOp = 0x40
    }

    /// <summary>
    /// Codes 0 to 5 line up with eDataType member for member, with 1 named as unused or unsupported
    /// in both. For example, E_EXT_FLOAT 3 matches real_32bit_external 3.
    /// </summary>
    public enum ValueDataType
    {
        E_INTERNAL_32_BIT = 0,
        E_LEGACY_NOT_USED = 1,
        E_INTERNAL_16_BIT = 2,
        E_EXT_FLOAT = 3,
        E_EXT_U32 = 4,
        E_EXT_I32 = 5,
        // Value types of the parameter store: the five below carry a unit and display format
        // word, Undefined carries none.
        Int8 = 6,
        U8 = 7,
        Int16 = 8,
        U16 = 9,
        U32 = 10,
        /// <summary>
        /// 0xFF is 255, the largest value a single byte holds.
        /// </summary>
        Undefined = 0xFF
    }

    /// <summary>
    /// Numbers are explicit and contiguous from 0 to 14, with 0 reserved.
    /// </summary>
    public enum eActivitySource
    {
        Reserved1 = 0,
        ParameterHandling = 1,
        EFFS_STD_FileOperations = 2,
        InhibitOperation = 3,
        ControlMarks = 4,
        Notices = 5,
        FileParsing = 6,
        RestoreStateChange = 7,
        UFF_BufferReservation = 8,
        Application = 9,
        VersionChecking = 10,
        InitialisationAfterBoot = 11,
        Timeout = 12,
        SAVEIMM_ParameterSummary = 13,
        WaitingForHostOperation = 14
    }

    /// <summary>
    /// dont_check is 0, so a default eCheckCmd equals dont_check.
    /// </summary>
    public enum eCheckCmd
    {
        dont_check,
        check_whole_dataword_exactly,
        major_minor_check,
        check_whole_dataword_if_bigger,
        check_bits_16_31_exactly
    }

    public enum eDataType
    {
        internal_32bit,
        not_supported_in_unicos,
        internal_16bit,
        real_32bit_external,
        unsigned_external_32bit,
        signed_external_32bit
    }

    /// <summary>
    /// Implicit numbering runs from Reset at 0 to HookFw at 33, and the four Fw variants come last
    /// at 30 to 33.
    /// </summary>
    public enum eElementType
    {
        Reset,
        Ready,
        Group,
        List16,
        List32,
        CScaleFloat,
        CScaleGenInt,
        CScaleGenInt16,
        CScaleVirtReal32,
        CScaleVirtRealBoth,
        CLimitFloat,
        CLimit32,
        CLimit16,
        Hook,
        VirtualReal,
        VirtualReal16,
        VirtualRealC,
        GenInt,
        GenIntC,
        PackedBool,
        ValuePtr,
        BitPtr,
        Raw32,
        Raw16,
        FloatingPoint,
        FloatingPointC,
        Par16Bit,
        Par16BitC,
        StringId,
        StringPtr,
        CLimitFw,
        CScaleFw,
        ListFw,
        HookFw
    }

    /// <summary>
    /// Type_undefined is 0, so a zero-initialised entry reads as undefined.
    /// </summary>
    public enum eEntryType
    {
        Type_undefined,
        Type_uint32,
        Type_int32,
        Type_uint16,
        Type_int16,
        Type_bit_pointer,
        Type_value_pointer
    }

    public enum eOperation
    {
        remove_value,
        allow_only_value
    }

    public enum eOperationScope
    {
        both_in_restore_and_normal_operation,
        only_in_restore,
        only_in_normal_operation
    }

    /// <summary>
    /// enable is 0 and disable is 1, so a default eState equals enable.
    /// </summary>
    public enum eState
    {
        enable,
        disable
    }

    /// <summary>
    /// Each code is explicit and the sequence has gaps, such as no 5, 6 or 10 to 12. Some codes are
    /// written in decimal: 30 is 0x1E, 40 is 0x28, 120 is 0x78 and 220 is 0xDC.
    /// UFFSEC_GENERIC_CONTAINER at 0x400 (1024) is the largest.
    /// </summary>
    public enum eUFFSectionType
    {
        /// <summary>
        /// The type Core's backup code skips sections of; the reader makes no section of it.
        /// </summary>
        eUNKNOWN = -1,
        UFFSEC_UFF_HEADER = 0,
        UFFSEC_UFF_VERSION = 1,
        UFFSEC_UFF_VERSION_CHECK = 2,
        UFFSEC_ABS_MEMORY = 3,
        UFFSEC_OS_CALL = 4,
        UFFSEC_PARAMETER_CREATE = 7,
        UFFSEC_PARAMETER_STORE = 8,
        UFFSEC_TYPE_SELECTION = 9,
        UFFSEC_START_CRYPT = 13,
        UFFSEC_END_CRYPT = 14,
        UFFSEC_START_COMPRESS = 15,
        UFFSEC_END_COMPRESS = 16,
        UFFSEC_LANG_DESCRIPTION = 17,
        UFFSEC_TEXT_DATA = 0x12,
        UFFSEC_TEXT_DESCRIPTION = 0x13,
        UFFSEC_FPGA = 0x16,
        UFFSEC_IF = 0x17,
        UFFSEC_IF_BREAK_EXECUTION = 0x18,
        UFFSEC_IF_END = 0x19,
        UFFSEC_BREAK_EXECUTION = 0x1a,
        UFFSEC_PARAMETER_ATTRIBUTE = 0x1b,
        UFFSEC_EVENT_STORE = 0x1c,
        UFFSEC_PARAMFILE_HEADER = 0x1d,
        UFFSEC_PARAMFILE_PAGE = 30,
        UFFSEC_PARAMETER_MAX = 0x1f,
        UFFSEC_PARAMETER_MIN = 0x20,
        UFFSEC_PARAMETER_REMOVE_SEL = 0x21,
        UFFSEC_FA_TIMELEVELS = 0x22,
        UFFSEC_DEVICE_VARIANT = 0x23,
        UFFSEC_SW_LICENSE = 0x24,
        UFFSEC_VERSION_INTERFACE_DATA = 0x25,
        UFFSEC_VERSION_INTERFACE_CHECK = 0x26,
        UFFSEC_PARAMETER_VIEW = 0x27,
        UFFSEC_RESTORE_OPERATION = 40,
        UFFSEC_RESTORE_REPORT = 0x29,
        UFFSEC_FILENAME = 0x2a,
        UFFSEC_TECHLIB = 0x2d,
        UFFSEC_VERSION_INTERFACE_INFO = 0x2e,
        UFFSEC_PARAMETER_DISCLIST = 0x30,
        UFFSEC_PAR_GROUP_CREATE = 0x31,
        UFFSEC_EXTERNAL_DATA = 50,
        UFFSEC_PROTECTION_SET = 0x33,
        UFFSEC_LICENCE_DATA = 0x34,
        UFFSEC_DLOG_CONF_HEADER = 0x35,
        UFFSEC_DLOG_CONF_LOGGER = 0x36,
        UFFSEC_DLOG_CONF_TRIGGER = 0x37,
        UFFSEC_DLOG_CONF_STEP = 0x38,
        UFFSEC_DLOG_DATA_HEADER = 0x39,
        UFFSEC_DLOG_DATA = 0x3a,
        UFFSEC_FLOG_FILEINFO = 0x3b,
        UFFSEC_FLOG_FAULTDATAINFO = 60,
        UFFSEC_FLOG_FAULTDATA = 0x3d,
        UFFSEC_SAFETY_PARAM_VERSION = 0x3e,
        UFFSEC_APPL_INFO = 0x65,
        UFFSEC_APPL_EVNT_CREATE = 0x66,
        UFFSEC_APPL_LIB_DATA = 0x67,
        UFFSEC_APPL_CODE = 0x68,
        UFFSEC_PAR_TO_APPLVAR_MAPPING = 0x69,
        UFFSEC_APPL_TIMELEVELS = 0x6a,
        UFFSEC_FDATA_ITEMS = 0x6b,
        UFFSEC_PARAMETER_DISCLIST_SHARED = 0x6d,
        UFFSEC_PAR_PRECREATE = 120,
        UFFSEC_PAR_CREATE = 0x79,
        UFFSEC_PAR_FLAG = 0x7a,
        UFFSEC_PAR_LIST_REMOVE = 0x7b,
        UFFSEC_PAR_VISIBILITY_SET = 0x7c,
        UFFSEC_SAFETY_PARAM_STORE = 130,
        UFFSEC_SAFETY_PARAM_CREATE = 0x83,
        UFFSEC_SAFETY_PARAM_FLAG = 0x84,
        UFFSEC_NONUFFDATA_INFO = 220,
        UFFSEC_UFFEND_AND_GET_NONUFFDATA_FILEPOINTER = 0xdd,
        UFFSEC_GENERIC_CONTAINER = 0x400
    }

    /// <summary>
    /// Numbering starts at 1, so a default eUffVersion is 0 and names no member.
    /// </summary>
    public enum eUffVersion
    {
        V_FIRMWARE = 1,
        V_PARAMETER = 2,
        V_STDLIB = 3,
        V_TECHLIB = 4,
        V_APPL_PROG_VER = 5,
        V_FPGA = 6
    }

    public enum eVerCheckMethod
    {
        check_each_subitem,
        check_version_is_defined,
        check_version_is_not_defined
    }

    /// <summary>
    /// Implicit values run 0 to 6, with Unsupported_data_field at 0.
    /// </summary>
    public enum eVersionDataStatus
    {
        Unsupported_data_field,
        Integer_data_32_bit,
        Four_letter_ascii,
        Major_minor_version,
        Bits_16_32,
        ascii5,
        Maj_Min_Patch_Build
    }

    /// <summary>
    /// Ids fall in runs: 1 to 13, 0x20 to 0x28 with no 0x22, 0x40 alone, and 140 (0x8C) to 0x93.
    /// </summary>
    public enum eVersionId
    {
        VERID_FW_VER = 1,
        VERID_IN_HOUSE_APPL = 2,
        VERID_STD_LIB = 3,
        VERID_TECH_LIB = 4,
        VERID_FW_LOADER = 5,
        VERID_PRODUCT = 6,
        VERID_CUST_APPL = 7,
        VERID_SP_EMPTY_TEMPLATE = 8,
        VERID_SP_TECH_LIB = 9,
        VERID_BASE_SOLUTION = 10,
        VERID_BS_EMPTY_TEMPLATE = 11,
        VERID_BS_TECH_LIB = 12,
        VERID_EMPTY_TEMPLATE = 13,
        VERID_FW_API_IFACE = 0x20,
        VERID_TECH_LIB_FUNC_IFACE = 0x21,
        VERID_FW_DESCR_INT = 0x23,
        VERID_UFF_IFACE = 0x24,
        VERID_BACK_REST_IFACE = 0x25,
        VERID_PARAMETER_UFF_INT = 0x26,
        VERID_PARAMETER_FW_INT = 0x27,
        VERID_PARAMETER_APPL_INT = 40,
        VERID_SOLUTION_LICENCE = 0x40,
        VERID_AC_PROG_LANSARA_VER = 140,
        VERID_AC_SYSLIB_VER = 0x8d,
        VERID_AC_TECHLIB_VER = 0x8e,
        VERID_AC_RTS_VER = 0x8f,
        VERID_AC_PROG_STD_VER = 0x90,
        VERID_AC_PROG_IH_VER = 0x91,
        VERID_AC_INTERFACE_VERSION = 0x92,
        VERID_AC_DEVICE_ID_VER = 0x93
    }
}
