namespace Core.Lib.Interface
{
    /// <summary>
    /// How TargetDriveId is to be read; NotSet means no target was given.
    /// </summary>
    public enum ABTargetDriveIdType
    {
        NotSet,
        OPCaddress,
        UniqueID,
        // Scopes an AB start-up file targets (ABStartUpAttributes).
        All,
        LineScope,
        UnitBackup
    }
}
