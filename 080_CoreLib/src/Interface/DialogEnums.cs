/*
 * Nests ButtonShowType, which chooses which dialog buttons to show: none, Cancel, Ok or both.
 */
namespace Core.Lib.Interface
{
    public static class DialogEnums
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
