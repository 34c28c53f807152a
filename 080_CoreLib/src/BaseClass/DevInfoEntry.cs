/*
 * Mutable, XML-serializable form of a device information item; the parameterless constructor lets
 * XmlSerializer create instances, and the code is stored as its enum name through a string
 * property.
 */
using System;
using System.Xml.Serialization;

namespace Core.Lib.BaseClass
{
    public class DevInfoEntry
    {
        public DevInfoEntry()
        {
        }

        public DevInfoEntry(string valstr, DevInfoCode code, object value, int dispFromat)
        {
            InfoCode = code;
            Value = value;
            DisplayFormat = dispFromat;
            ValueString = valstr;
        }

        public int DisplayFormat { get; set; }

        /// <summary>
        /// Kept out of XML so the code is written only once, through InfoCodeTypeEnum.
        /// </summary>
        [XmlIgnore]
        public DevInfoCode InfoCode { get; set; }

        [XmlElement("InfoCode")]
        public string InfoCodeTypeEnum
        {
            // Matching is case-sensitive, so a numeric string such as "3" or a differently cased
            // name also loads as None.
            get => InfoCode.ToString();
            // Names not in DevInfoCode map to None, so unknown XML values never throw on
            // load.
            set => InfoCode = Enum.IsDefined(typeof(DevInfoCode), value) ? (DevInfoCode)Enum.Parse(typeof(DevInfoCode), value) : DevInfoCode.None;
        }

        public object Value { get; set; }

        public string ValueString { get; set; }
    }
}
