/*
 * Wraps a list of converter setting items for XML serialization, offers a shared empty instance,
 * and copies each item on Clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DRAVEVIO.WizardEngine.Api.CommonBoardStructure
{
    public class CbsConverterBoardSettings: ICloneable
    {
        /// <summary>
        /// Built once by the static constructor and shared by every caller that reads Empty.
        /// </summary>
        public static readonly CbsConverterBoardSettings Empty;

        /// <summary>
        /// In XML the list is written as an Items element with one Item element per entry.
        /// </summary>
        [XmlArray("Items")]
        [XmlArrayItem("Item")]
        public virtual List<CbsConverterBoardSettingItem> Items { get; set; }

        static CbsConverterBoardSettings()
        {
            CbsConverterBoardSettings.Empty = new CbsConverterBoardSettings();
        }

        public CbsConverterBoardSettings()
        {
            // Creating the list here keeps Items non-null, which Clone needs for AddRange.
            this.Items = new List<CbsConverterBoardSettingItem>();
        }

        public virtual object Clone()
        {
            var cloneObj = new CbsConverterBoardSettings();
            cloneObj.Items.AddRange(this.Items.Select(x => (CbsConverterBoardSettingItem)x.Clone()));
            return cloneObj;
        }

    }
}
