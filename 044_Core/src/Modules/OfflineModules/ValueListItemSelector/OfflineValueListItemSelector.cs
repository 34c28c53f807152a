/*
 * Adds 32 bit labels to each value list item the base selector returns. For drives whose Kind
 * starts with "MP-E" the labels are bit names from the offline text wrapper; for other drives they
 * come from the prefix of the item name before its first colon and a fixed table.
 */
using Core.Lib.BaseClass;
using Core.Lib.Utils;
using Core.Lib.Interface;
using Core.Modules.OfflineModules.OfflineDrive;
using Core.Modules.ValueListItemSelector;
using GarrotroCommWrapper;
using System.Collections.Generic;

namespace Core.Modules.OfflineModules.ValueListItemSelector
{
    public class OfflineValueListItemSelector : Core.Modules.ValueListItemSelector.ValueListItemSelector
    {
        #region Members Variables

        OfflineTextManager offLineTextManager = new OfflineTextManager();

        #endregion

        #region Members Methodes

        public override List<ValueListItem> GetValueListItem(ParameterViewModel selectedPara)
        {
            // The base selector supplies the items; this override only appends to each item's Bits
            // and returns that same list.
            List<ValueListItem> resultValueItemlist = base.GetValueListItem(selectedPara);
            //Get bits for each bitmap
            foreach (ValueListItem item_loopVariable in resultValueItemlist)
            {
                var item = item_loopVariable;
                GarrotroWrapper phlWrp = offLineTextManager.garrotroWrp;
                // DriveProp is read statically from OfflineDriveX80, so the branch follows the
                // loaded offline drive rather than selectedPara; a null or empty Kind falls
                // through to the name-based labels.
                if (!string.IsNullOrEmpty(OfflineDrive.OfflineDriveX80.DriveProp.Kind) && OfflineDrive.OfflineDriveX80.DriveProp.Kind.StartsWith("MP-E"))
                {
                    for (int i = 0; i < 32; i++)
                    {
                        // The parent group's Group goes in the first argument, the parameter's
                        // Group and Index pick the parameter, and i picks the bit.
                        item.Bits.Add(phlWrp.GetParameterBitName(selectedPara.ParentParameterGroup.Group, (uint)selectedPara.Group, (uint)selectedPara.Index, (uint)i));
                    }
                    continue;
                }

                // A name without a colon keeps root empty and so gets the S labels below, as does
                // any prefix other than P; "IDN" is turned into "S".
                string root = string.Empty;
                if (item.Name.Contains(":"))
                {
                    root = item.Name.Substring(0, item.Name.IndexOf(':'));
                    if (root == "IDN")
                        root = "S";
                }

                Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
                dictionary = new Dictionary<string, List<string>>
                {
                    {
                        "S", new List<string> {
                        "S-0-0400.7",
                        "S-0-0400.6",
                        "S-0-0400.5",
                        "S-0-0400.4",
                        "S-0-0400.3",
                        "S-0-0400.2",
                        "S-0-0400.1",
                        "S-0-0400.0",
                        "S-0-0403.7",
                        "S-0-0403.6",
                        "S-0-0403.5",
                        "S-0-0403.4",
                        "S-0-0403.3",
                        "S-0-0403.2",
                        "S-0-0403.1",
                        "S-0-0403.0",
                        "S-0-0403.15",
                        "S-0-0403.14",
                        "S-0-0403.13",
                        "S-0-0403.12",
                        "S-0-0403.11",
                        "S-0-0403.10",
                        "S-0-0403.9",
                        "S-0-0403.8",
                        "S-0-0456.7",
                        "S-0-0456.6",
                        "S-0-0456.5",
                        "S-0-0456.4",
                        "S-0-0456.3",
                        "S-0-0456.2",
                        "S-0-0456.1",
                        "S-0-0456.0"
                        }
                    },
                    { "P", new List<string> { "parameter" } }
                };
                // Bit i takes entry i of the S list, which holds exactly 32 entries, so bit 0 of
                // "IDN:x" is S-0-0400.7 and bit 8 is S-0-0403.7; a shorter list would make the
                // indexing throw. A "p:x" item gets parameter.0 to parameter.31, since the P check
                // ignores case.
                for (int i = 0; i < 32; i++)
                {
                    if (root.Equals("P", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        item.Bits.Add(dictionary["P"][0] + "." + i);
                    }
                    else
                    {
                        item.Bits.Add(dictionary["S"][i]);
                    }
                }
            }
            return resultValueItemlist;
        }

        #endregion
    }
}
