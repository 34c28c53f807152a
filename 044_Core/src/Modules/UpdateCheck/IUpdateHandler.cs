/*
 * Declares two asynchronous update flows, one with a remind option and one without.
 */
using System.Threading.Tasks;

namespace Core.Modules.UpdateCheck
{
    public interface IUpdateHandler
    {
        Task UpdateWithRemindOptionAsync();
        Task UpdateWithoutRemindOptionAsync();
    }
}
