/*
 * Adds a Url to a board setting value and extends cloning so the copy keeps the Url.
 */
namespace DRAVEVIO.WizardEngine.Api.CommonBoardStructure
{
    public class CbsBoardSettingFileValue: CbsBoardSettingValue
    {
        public virtual string Url { get; set; }

        public CbsBoardSettingFileValue()
        { }

        public override object Clone()
        {
            // Hands a fresh instance to the base Clone overload and casts the returned object
            // back.
            var cloneObj = (CbsBoardSettingFileValue)base.Clone(new CbsBoardSettingFileValue());
            cloneObj.Url = this.Url;
            return cloneObj;
        }
    }
}
