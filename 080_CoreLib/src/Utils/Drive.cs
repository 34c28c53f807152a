/*
 * Holds drive matching fields and an item array. AddItem grows the array by copying it into a new
 * array one slot longer on each call.
 */
using System;
using System.Xml.Serialization;

namespace Core.Lib.Utils
{
    public class Drive
    {
        public DriveItem[] items;
        public CompareItem Family;
        public CompareItem Software;
        public CompareItem Variant;
        public uint Version;

        public void AddItem(DriveItem item)
        {
            int newLength;
            // When items is null, a one-slot array is made first so that CopyTo below has a
            // source. The new item then lands in slot 0.
            if (this.items == null)
            {
                this.items = new DriveItem[1];
                newLength = this.items.Length;
            }
            else
            {
                newLength = this.items.Length + 1;
            }
            DriveItem[] driveItemArray = new DriveItem[newLength];
            this.items.CopyTo(driveItemArray, 0);
            driveItemArray[newLength - 1] = item;
            this.items = driveItemArray;
        }
    }
}
