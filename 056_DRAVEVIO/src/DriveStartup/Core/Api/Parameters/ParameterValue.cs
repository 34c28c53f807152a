/*
 * Holds a parameter address and its value as a string, plus an opaque tag and a value type;
 * address, value and tag are fixed at construction, while ValueType can still be changed
 * afterwards.
 */
using DRAVEVIO.Model.Configuration;

namespace DRAVEVIO.DriveStartup.Core.Api.Parameters
{
    public class ParameterValue
    {
        #region Constructors

        /// <summary>
        /// With this constructor Tag stays null and ValueType keeps the enum's default value.
        /// </summary>
        public ParameterValue(string address, string value)
        {
            Address = address;
            Value = value;
        }

        public ParameterValue(string address, string value, object tag, ConfigurationItemValueType valueType) : this(address, value)
        {
            Tag = tag;
            ValueType = valueType;
        }

        #endregion

        #region Public properties

        public string Address { get; private set; }

        public object Tag { get; private set; }

        public string Value { get; private set; }

        public ConfigurationItemValueType ValueType { get; set; }

        #endregion
    }
}
