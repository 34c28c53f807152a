/*
 * Read-only record, set once by its constructor, of one device information item: a raw value, its
 * display string, a display format number and a code.
 */
namespace Core.Lib.BaseClass
{
    public class DevInfo
    {
        public DevInfo(object value, string valueStr, int displayFormat, DevInfoCode code)
        {
            DisplayFormat = displayFormat;
            ValueString = valueStr;
            InfoCode = code;
            Value = value;
        }

        public int DisplayFormat { get; private set; }

        public DevInfoCode InfoCode { get; private set; }

        /// <summary>
        /// The key is the enum member name, so code None gives "None".
        /// </summary>
        public string KeyId => InfoCode.ToString();

        public object Value { get; private set; }

        public string ValueString { get; private set; }
    }
}
