/*
 * Plain holder of a drive entry's text, its type key and a description.
 */
using System.Xml.Serialization;

namespace Core.Utils {
    public class DriveItem {
        public string Description;

        public string Item;

        public string ItemType;

        public DriveItem() {
        }
    }
}
