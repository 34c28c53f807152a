/*
 * Adds a maximum input length and a validation message to a window provider.
 */
namespace Core.Lib.Interface
{
    public interface IBasePasswordWindowProvider : IBaseWindowProvider
    {
        int MaxLength { get; set; }

        string ValidationErrorMessage { get; set; }
    }
}
