/*
 * Holds one converter setting entry with an Id, four setting values, a file setting, a string
 * value and a type, and builds a copy of it through Clone.
 */
using System;

namespace DRAVEVIO.WizardEngine.Api.CommonBoardStructure
{
    public class CbsConverterBoardSettingItem: ICloneable
    {
        public virtual string Id { get; set; }
        public virtual CbsBoardSettingValue Cabinet { get; set; }
        public virtual CbsBoardSettingValue Board { get; set; }
        public virtual CbsBoardSettingValue Setting { get; set; }
        public virtual CbsBoardSettingValue Version { get; set; }
        public virtual CbsBoardSettingFileValue FileSetting { get; set; }
        public virtual string Value { get; set; }
        public virtual string Type { get; set; }

        public CbsConverterBoardSettingItem()
        {
        }

        public virtual object Clone()
        {
            // Null nested values are skipped and stay null in the copy, so Clone works on a partly
            // filled item; non-null ones are copied through their own Clone.
            var cloneObj = new CbsConverterBoardSettingItem()
            {
                Id = this.Id
            };
            if (this.Cabinet != null) cloneObj.Cabinet = (CbsBoardSettingValue)this.Cabinet.Clone();
            if (this.Board != null) cloneObj.Board = (CbsBoardSettingValue)this.Board.Clone();
            if (this.Setting != null) cloneObj.Setting = (CbsBoardSettingValue)this.Setting.Clone();
            if (this.Version != null) cloneObj.Version = (CbsBoardSettingValue)this.Version.Clone();
            // FileSetting goes through its own override, so the copy also gets its Url.
            if (this.FileSetting != null) cloneObj.FileSetting = (CbsBoardSettingFileValue)this.FileSetting.Clone();
            // Cloning a string returns the same immutable string, so this matches a plain
            // assignment.
            if (this.Value != null) cloneObj.Value = this.Value.Clone().ToString();
            cloneObj.Type = this.Type;

            return cloneObj;
        }
    }
}
