/*
 * Keeps a growable array of Drive records, picks the drive that fits a family, software and
 * variant, and returns the text of that drive's item of a requested type. AddDrive appends by
 * copying into a one-longer array. FindItem filters that array by family, then by software and
 * variant prefix, and falls back to a drive with neither. It returns an empty string when nothing
 * matches.
 */
using Core.Lib.BaseClass;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;

namespace Core.Utils {
    public class DriveConfigItems {

        /// <summary>
        /// Null until the first AddDrive call; while it is null, FindItem returns an empty string.
        /// </summary>
        public Drive[] Drives;
        public DriveConfigItems() {
            Drives = null;
        }
        /// <summary>
        /// Adds a <see cref="Drive"/> object to the <see cref="DriveConfigItems"/> collection
        /// </summary>
        /// <param name="drive"></param>
        public void AddDrive(Drive drive) {
            int counter = 0;
            if (Drives != null) {
                // With three drives stored, counter becomes 4, the new array's length, and the new
                // drive goes to index 3.
                counter = Drives.Length + 1;
            }
            else {
                // On first use a one-slot array is made so the copy below has a source; the new
                // drive then overwrites its empty slot.
                Drives = new Drive[1];
                counter = Drives.Length;
            }
            Drive[] tempArray = new Drive[counter];
            Drives.CopyTo(tempArray, 0);
            tempArray[counter - 1] = drive;
            Drives = tempArray;
        }
        /// <summary>
        /// Returns the string to be displayed for the information, given the <see cref="CompareItem"/> collections
        /// </summary>
        /// <param name="family"></param>
        /// <param name="software"></param>
        /// <param name="variant"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public string FindItem(CompareItem family, CompareItem software, CompareItem variant, uint? version, string itemType) {
            string retString = string.Empty;

            if (Drives == null)
                return retString;

            if (family == null)
                return retString;

            Drive driveMatch = null;
            try {
                // Family must be equal, while software and variant below match by prefix: a
                // requested software version "1.2.3" matches a drive whose software version is
                // "1.2".
                var drives = (from d in Drives where d.Family.version == family.version select d);
                if (drives != null) {
                    List<Drive> drivesByFamilyAndSoftware = new List<Drive>();
                    Drive drivesByFamilyAndSoftwareAndVariant = null;
                    if (software != null) {
                        foreach (var d in drives) {
                            if (d.Software != null && software.version.StartsWith(d.Software.version)) {
                                drivesByFamilyAndSoftware.Add(d);
                                // The first drive matching both software and variant ends the
                                // search, so the list may not hold every software match.
                                if (variant != null && d.Variant != null && variant.version.StartsWith(d.Variant.version)) {
                                    drivesByFamilyAndSoftwareAndVariant = d;
                                    break;
                                }
                            }
                        }
                    }
                    if (drivesByFamilyAndSoftwareAndVariant != null) {
                        driveMatch = drivesByFamilyAndSoftwareAndVariant;
                    }
                    else if (drivesByFamilyAndSoftware.Count == 1) {
                        driveMatch = drivesByFamilyAndSoftware[0];
                    }
                    else {
                        // Among several software matches, only drives without a variant count. One
                        // such drive is chosen, while a second shows a message and clears the
                        // match. With no software given, the list is empty and cnt stays 0.
                        int cnt = 0;
                        foreach (Drive dr in drivesByFamilyAndSoftware) {
                            if (dr.Variant == null) {
                                cnt++;
                                if (cnt != 1) {
                                    MessageBox.Show("Found more than one matching drive.");
                                    driveMatch = null;
                                    break;
                                }
                                else
                                    driveMatch = dr;
                            }
                        }
                        // A drive with neither software nor variant is used only when no
                        // variant-less software match was found above.
                        foreach (var d in drives) {
                            if (cnt == 0 && d.Software == null && d.Variant == null) {
                                driveMatch = d;
                                break;
                            }
                        }
                    }
                }

                if (driveMatch != null) {
                    // SingleOrDefault throws when the drive has two items of this type. That
                    // exception, like any other in this method, is caught and leaves an empty
                    // result.
                    var driveItem = driveMatch.items.SingleOrDefault(i => i.ItemType == itemType);
                    if (driveItem != null) {
                        retString = driveItem.Item;
                    }
                    else
                        retString = string.Empty;
                }
                else
                    retString = string.Empty;
            }
            catch (Exception) {

            }
            return retString;
        }
    }
}
