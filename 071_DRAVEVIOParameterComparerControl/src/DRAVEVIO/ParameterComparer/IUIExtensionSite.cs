/*
 * A named site where extensions of any object type are added and removed.
 */
namespace DRAVEVIO.ParameterComparer
{
    public interface IUIExtensionSite
    {
        string Name { get; }

        void AddExtension(object extension);

        void RemoveExtension(object extension);
    }
}
