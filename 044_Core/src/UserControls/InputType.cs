/*
 * InputType chooses the allowed characters, with OnlyLetters as the default 0; InputTypeError
 * names why an input was rejected.
 */
namespace Core.UserControls
{
    public enum InputType
    {
        OnlyLetters,
        OnlyDigits,
        Anything
    }

    public enum InputTypeError
    {
        InvalidInput,
        DoesntContainOnlyDigits,
        DoesntConainOnlyLetters
    }
}
