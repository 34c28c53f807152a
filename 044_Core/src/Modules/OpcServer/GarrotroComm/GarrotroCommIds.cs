namespace Core.Modules.OpcServer.GarrotroComm
{
    /// <summary>
    /// Enumerates supported requestor types.
    /// </summary>
    public enum ConnectingRequestorTypeId
    {
        /// <summary>
        /// IndustrialPanel is 102, not 1, because the values are the ids sent over the connection.
        /// </summary>
        PcTool = 0,
        IndustrialPanel = 102,
    }

    /// <summary>
    /// Names of items read through the connection; ModelIdSourceParameter is given as group.index.
    /// </summary>
    static class GarrotroConsts 
    {                                          
        //Id's of AP1 items (source: ACS880 MACRO Standard modbus map)
        public const string ActiveReferenceItemName = "ActiveReference";
        public const string ModelIdSourceParameter = "7.3";
        public const string ActualReferenceItemName = "ActualReference";
        public const string NumberOfFaultsItemName = "NumberOfFaults";
        public const string CmdRefStatusItemName = "CmdRefStatus";
        public const string ConnectionStatusItemName = "ConnStatus";
    }

    /// <summary>
    /// Log texts of the Garrotro drive.
    /// </summary>
    static class ErrorMessages
    {
        public const string ACSX80_INVALID_PIN_DATA_SPECIFIED_READ = "Invalid adaptive program pin data read: the length is not a multiple of four words.";
    }
}
