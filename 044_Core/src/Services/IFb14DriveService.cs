/*
 * Declares a service that initializes asynchronously, exposes a serial-port drive and a connected
 * flag, and can be cleared.
 */
using Core.Lib.SerialPorts;
using System.Threading.Tasks;

namespace Core.Services
{
    public interface IFb14DriveService
    {
        SerialPortDevice Drive { get; }
        bool IsFb14DriveConnected { get; }

        void Clear();
        Task Initialize();
    }
}
