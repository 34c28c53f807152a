/*
 * Button-visibility choices for dialogs: none, Cancel, Ok, or both.
 */
namespace Core.Common
{
    public class DialogEnums
    {
        public enum ButtonShowType
        {
            None,
            Cancel,
            Ok,
            Both
        }
    }
}
