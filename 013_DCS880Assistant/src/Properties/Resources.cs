/*
 * Keeps the module's message texts in two forms. Most are format strings held as constants, which
 * callers fill through their {0} and {1} placeholders. A few tooltip texts sit in a dictionary and
 * are fetched by name through SR.Get.
 */
using System.Collections.Generic;

namespace DCS880_Assistant.Properties
{
    /// <summary>
    /// The module's message texts.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Each Invalid...Connector text takes the offending connector as its only argument.
        /// </summary>
        internal const string InvalidDigitalInputConnector = "Invalid digital input connector: {0}";
        internal const string InvalidRelayConnector = "Invalid relay connector: {0}";
        internal const string InvalidAnalogInputConnector = "Invalid analog input connector: {0}";
        internal const string InvalidAnalogOutputConnector = "Invalid analog output connector: {0}";
        internal const string InvalidStandardIOAnalogOutputCount = "Invalid number of standard I/O analog outputs";
        internal const string InvalidMainContactorCommand = "Invalid main contactor command";
        internal const string ERR_INVALID_PARAMETER_TYPE_FOR_INDEX_GROUP = "Invalid parameter type for {0}.{1}";
        internal const string ERR_PARAMETER_LIST_MUST_CONTAIN_AT_LEAST_ONE_VALUE = "The parameter list must contain at least one value";
        internal const string UnexpectedParameterType = "Unexpected parameter type for {0}.{1}";
        internal const string P0P1 = "{0}.{1}";
        internal const string VALUE_NOT_ENERGIZED = "Not energized";
        internal const string DIGITAL_IO_HELP_TEXT = "Digital I/O";

        /// <summary>Texts looked up by name.</summary>
        internal static class SR
        {
            /// <summary>
            /// Built once, when SR is first used; keys match case-sensitively, because the
            /// dictionary uses the default string comparer.
            /// </summary>
            private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
            {
                { "CONVERTER_TOOLTIP_PIN_UNNAMED", "Unnamed" },
                { "CONVERTER_TOOLTIP_PIN", "{0} ({1}, pin {2})" },
                { "CONVERTER_TOOLTIP_PIN_NG", "{0} (pin {1})" },
            };

            /// <summary>
            /// An unknown name throws KeyNotFoundException rather than returning null.
            /// CONVERTER_TOOLTIP_PIN takes three arguments and the NG variant takes two.
            /// </summary>
            internal static string Get(string name) => Texts[name];
        }
    }
}
