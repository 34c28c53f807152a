/*
 * Declares a sender that is asked asynchronously whether it can send and then sends synchronously.
 */
using System.Threading.Tasks;

namespace Core.Modules.StartupSenderService
{
    public interface IStartupSender
    {
        Task<bool> CanSend();
        void Send();
    }
}
