/*
 * Fills the attributes of one IDataItem or of a sequence of them, using the OpcServer passed to
 * Initialize.
 */
using Core.Lib.Interface;

using System.Collections.Generic;

namespace Core.Modules.OpcServer.Wrapper
{
    public interface IItemAttributeReader
    {
        bool IsInitialized { get; }

        void Initialize(OpcServer server);
        void FillAttributes(IDataItem item);
        void FillAttributes(IEnumerable<IDataItem> items);
    }
}
