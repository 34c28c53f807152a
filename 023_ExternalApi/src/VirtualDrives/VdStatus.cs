/*
 * Life-cycle states of a virtual drive, plus NotExist and None.
 */
namespace ExternalApi.VirtualDrives
{
    public enum VdStatus
    {
        Booting,
        Stopped,
        Running,
        Error,
        Shutdowned,
        NotExist,
        None
    }
}
