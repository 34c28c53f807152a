namespace Core.Modules.OpcServer.Wrapper.OpcAddresses
{
    /// <summary>
    /// Addresses of the drive registers the OPC server writes to reset the safety module, to run
    /// the authentication data process and to set a parameter to its default. The register item
    /// names are not in the tree; they follow the member names.
    /// </summary>
    public static class OpcAddressFactory
    {
        public static string OpcAddressRegisterUserLevel0(int channel, int node)
        {
            return OpcAddress.CreateString(channel, node, "Register.UserLevel0");
        }

        public static string OpcAddressRegisterAccessLevel_AUTHENTICATION_DATA_PROCESSING_COMMAND(int channel, int node)
        {
            return OpcAddress.CreateString(channel, node, "Register.AccessLevel.AUTHENTICATION_DATA_PROCESSING_COMMAND");
        }

        /// <summary>
        /// The action item beside the parameter's own item.
        /// </summary>
        public static string OpcAddressRegisterAccessLevel_SET_TO_DEFAULT(string opcAddress)
        {
            return opcAddress + ".SET_TO_DEFAULT";
        }
    }
}
