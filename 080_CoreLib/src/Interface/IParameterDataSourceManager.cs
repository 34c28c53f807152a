/*
 * Lists the active drive parameter sources and signals when that collection changes.
 */
namespace Core.Lib.Interface {
    using System.Collections.ObjectModel;

    public interface IParameterDataSourceManager {
        event System.EventHandler<System.EventArgs> CollectionChanged;
        ObservableCollection<IDriveParameterSource> GetActiveDataSources();
    }
}
