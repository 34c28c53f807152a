namespace Core.Modules.OpcServer.Wrapper
{
    // Item paths the OPC server reads and writes. Their names are not in the tree; they follow the
    // member names: the register paths as in OpcAddressFactory, the attributes beside an item in
    // the form of the /ENUM, /VALUES and /USERMAP attributes the item attribute reader reads.

    internal static class ApplicationConst
    {
        public const string OpcPathRegisterAccessLevel_SHARED_DATA = "Register.AccessLevel.SHARED_DATA";
    }

    internal static class Tokens
    {
        public static string Parameter => OpcParameterAddress.ParameterItemNamePrefix;
        public const string DisplayFormat = "/FORMAT";
        public const string Unit = "/UNIT";
        public const string Default = "/DEFAULT";
        public const string DataType = "/TYPE";
        public const string Info = "/INFO";
        public const string EdsType = "/EDSTYPE";
        public const string Description = "/DESCRIPTION";
    }
}
