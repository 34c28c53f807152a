/*
 * Declares a usage tracker over items of type T that exposes string keys and has an explicit Save.
 */
using System.Collections.Generic;
 
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public interface IRecentlyUsedService<T>
    {
        IEnumerable<string> ItemKeys { get; }

        void NofifyItemUsed(T item);

        void Save();
    }
}
