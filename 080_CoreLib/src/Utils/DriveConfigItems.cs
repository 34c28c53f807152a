/*
 * Holds the configured drives and looks up a configuration item string for a connected drive.
 * AddDrive appends drives one at a time. FindItem chooses one drive by family, software and
 * variant, then returns that drive's item of the requested type. No drive, no item or any
 * exception during the lookup yields an empty string.
 */
namespace Core.Lib.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class DriveConfigItems
    {
        /// <summary>
        /// Null until the first AddDrive call; FindItem and GetAllDriveFamily treat null as no
        /// drives configured.
        /// </summary>
        public Drive[] Drives;

        public DriveConfigItems()
        {
            this.Drives = null;
        }

        /// <summary>
        /// Copies into an array one element longer on each call and keeps insertion order, which
        /// matters because FindItem takes the first drive that matches.
        /// </summary>
        public void AddDrive(Drive drive)
        {
            if (this.Drives == null) { this.Drives = new Drive[] { drive }; } else
            {
                int newSize = this.Drives.Length + 1;

                Drive[] updatedPlugins = new Drive[newSize];

                this.Drives.CopyTo(updatedPlugins, 0);

                updatedPlugins[newSize - 1] = drive;

                this.Drives = updatedPlugins;
            }
        }

        /// <summary>
        /// Order of choice: a drive matching both software and variant, then a sole software match,
        /// then a single software match without a variant, then a family default with neither
        /// software nor variant.
        /// </summary>
        public string FindItem(
            CompareItem family,
            CompareItem software,
            CompareItem variant,
            uint? version,
            string itemType)
        {
            string item = string.Empty;

            if (this.Drives == null)
            {
                return item;
            }

            if (family == null)
            {
                return item;
            }

            // Determine which drive to use. Exact family matching required.

            Drive selectedDrive = null;

            try
            {
                // Family versions must be equal, while software and variant match when the
                // requested version starts with the drive's version; for example, requested
                // software 1.2.3 matches a drive configured for 1.2.
                var filteredDrives = this.Drives.Where(d => d.Family.version == family.version);
                if (filteredDrives != null)
                {
                    // More drives were returned
                    var matchedDriveCollection = new System.Collections.Generic.List<Drive>();
                    Drive selectedDrive1 = null;
                    if (software != null)
                    {
                        foreach (Drive drive in filteredDrives)
                        {
                            // Have a match on software.
                            if ((drive.Software != null) && (software.version.StartsWith(drive.Software.version)))
                            {
                                matchedDriveCollection.Add(drive);

                                // Check if variant also matched
                                var variantMatch =
                                (variant != null) && (drive.Variant != null) && variant.version.StartsWith(drive.Variant.version);
                                // The first drive matching both software and variant wins and ends
                                // the loop, so later drives are not compared.
                                if (variantMatch)
                                {
                                    selectedDrive1 = drive;
                                    break;
                                }
                            }
                        }
                    }

                    // Drive was found from software and variant
                    if (selectedDrive1 != null) { selectedDrive = selectedDrive1; } else if (matchedDriveCollection.Count == 1)
                    {
                        // No variant selected but only one software match
                        selectedDrive = matchedDriveCollection[0];
                    } else
                    {
                        // Counts the software matches that have no variant: the first is selected,
                        // and a second shows an error and clears the selection.
                        int variantCount = 0;

                        // Multiple variants where no variant loaded. ERROR.
                        foreach (var variantDrive in matchedDriveCollection)
                        {
                            if (variantDrive.Variant == null)
                            {
                                variantCount++;
                                if (variantCount == 1)
                                {
                                    selectedDrive = variantDrive;
                                    continue;
                                }

                                System.Windows.MessageBox.Show(Language.Resources.API_MULTIPLE_DRIVE_NO_VARIANT);
                                selectedDrive = null;
                                break;
                            }
                        }

                        // Use the default drive if one is available and no software match without
                        // a variant was found above.
                        foreach (var driveEntry in filteredDrives)
                        {
                            // The family default is used only when no variant-less software match
                            // was seen; after an ambiguous match variantCount is at least 2, so
                            // the result stays empty.
                            if ((variantCount == 0) && (driveEntry.Software == null) && (driveEntry.Variant == null))
                            {
                                selectedDrive = driveEntry;
                                break;
                            }
                        }
                    }
                }

                // SingleOrDefault throws when two items share the item type, and the catch below
                // turns that into an empty result.
                if (selectedDrive != null)
                {
                    // Find item from item type
                    DriveItem driveItem =
                    selectedDrive.items.SingleOrDefault(i => i.ItemType == itemType);

                    if (driveItem != null)
                    {
                        item = driveItem.Item;
                    } else { item = string.Empty; };
                }
                else
                {
                    item = string.Empty;
                }
            }
            catch (Exception)
            {
            }

            return item;
        }

        public IList<string> GetAllDriveFamily()
        {
            Drive[] drives = this.Drives;

            if (drives == null)
            {
                return null;
            }

            // Every drive needs a Family; when no drives were added, the method returns null
            // rather than an empty list.
            return drives.Select(drive => drive.Family.version).Distinct().ToList();
        }
    }
}
