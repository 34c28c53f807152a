/*
 * Reads and writes an object's property by name, and the setter returns a bool.
 */
namespace Core.Lib.Interface {
    public interface IObjectReflectionService {
        object GetPropertyValue(object source, string propertyName);
        bool SetPropertyValue(object source, string propertyName, object value);
    }
}
