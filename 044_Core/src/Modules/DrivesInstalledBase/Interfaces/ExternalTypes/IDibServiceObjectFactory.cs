/*
 * Two factory contracts built on IBaseDibServiceDataFactory: one returns a single object of T, the
 * other a list of T.
 */
using System.Collections.Generic;

namespace Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes
{
    public interface IDibServiceSingleObjectFactory<T>: IBaseDibServiceDataFactory
    {
        T Create();
    }

    public interface IDibServiceMultipleObjectsFactory<T> : IBaseDibServiceDataFactory
    {
        List<T> Create();
    }

}
