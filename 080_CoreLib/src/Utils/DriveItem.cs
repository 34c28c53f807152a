/*
 * Plain record pairing an item string with its type and description.
 */
namespace Core.Lib.Utils
{
    public class DriveItem
    {
        public string Description;

        public string Item;

        public string ItemType;
    }
}
