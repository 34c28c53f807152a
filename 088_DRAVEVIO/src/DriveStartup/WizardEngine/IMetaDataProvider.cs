/*
 * Declares a generic source that returns MetaData entries for its type parameter.
 */
using System.Collections.Generic;
 
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public interface IMetaDataProvider<T>
    {
        IEnumerable<MetaData<T>> GetData();
    }
}
