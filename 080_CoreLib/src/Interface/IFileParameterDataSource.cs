/*
 * Supplies a drive parameter source through a single method.
 */
namespace Core.Lib.Interface {
    public interface IFileParameterDataSource {
        IDriveParameterSource GetDataSourceAndRegisterNavigation();
    }
}
