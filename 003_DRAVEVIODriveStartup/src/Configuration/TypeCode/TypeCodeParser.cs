/*
 * Turns a drive type code string into a list of configuration items. Decode clears the shared item
 * list, checks that the base part before the first '+' is 28 to 63 characters long, then reads
 * each fixed-position block of the base part. It then reads the '+' options section by matching
 * each option identifier with a regex. Each decoded value is looked up among the definition's
 * possible values and becomes an item. Decode returns the same list instance that GetConfiguration
 * exposes, so both reflect the latest call, including items added before an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.DriveStartup.Services.Configuration;
using DRAVEVIO.DriveStartup.Services.Configuration.TypeCode;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using System.Runtime.CompilerServices;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.Utils;
using System.Text.RegularExpressions;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Configuration.TypeCode
{
    /// <summary>
    /// Decodes type code.
    /// </summary>
    /// <seealso cref="DRAVEVIO.DriveStartup.Services.Api.Configuration.ITypeCodeDecoder" />
    public class TypeCodeParser : ITypeCodeDecoder, IConfigurationProvider
    {
        /// <summary>
        /// Receives debug traces; it is not part of the null check in the constructor.
        /// </summary>
        private readonly IDSLoggerManager _logger;
        private readonly IConfigurationItemFactory _configurationItemFactory;
        /// <summary>
        /// Reused by every Decode call and returned by reference, so callers see it change when
        /// Decode runs again.
        /// </summary>
        private readonly List<ConfigurationItem> _configurationItems;
        /// <summary>
        /// Taken from the provider and cast to the concrete type; Decode writes BaseTypeCodeLength
        /// on it each time.
        /// </summary>
        private readonly TypeCodeDefinition _definition;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TypeCodeParser(ITypeCodeDefinitionProvider tcDefinitionProvider, IConfigurationItemFactory configItemFactory, IDSLoggerManager logger)
        {
            // Only the definition provider and the item factory go into this check.
            new { tcDefinitionProvider, configItemFactory }.CheckNotNull();
            _definition = (TypeCodeDefinition) tcDefinitionProvider.GetTypeCodeDefinition();
            _configurationItemFactory = configItemFactory;
            _logger = logger;
            _configurationItems = new List<ConfigurationItem>();
        }

        protected static string TypeCodeIsEmptyLog => LangResourceCommon.TypeCodeIsEmpty;
        /// <summary>
        /// The numbers in these messages match the bounds checked in ValidateTypeCodeLength.
        /// </summary>
        protected static string TypeCodeIsTooLongLog => LangResourceCommon.TypeCodeIsLongerThan + string.Format(" {0}", 63);
        protected static string TypeCodeIsTooShortLog => LangResourceCommon.TypeCodeIsShortThan + string.Format(" {0}", 28);

        /// <summary>
        /// Decodes the specified type code.
        /// </summary>
        /// <param name="typeCode">The type code.</param>
        /// <returns>
        ///   <see cref="ConfigurationItem" /> instances.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ConfigurationItem> Decode(string typeCode)
        {
            // Cleared before any validation, so a call that throws leaves the list empty or partly
            // filled.
            _configurationItems.Clear();
            if (string.IsNullOrWhiteSpace(typeCode))
            {
                throw new InvalidTypeCodeException(TypeCodeIsEmptyLog);
            }

            ValidateTypeCodeLength(typeCode);
            ValidateTypeCode(typeCode);
            string cleanedTypeCode = GetTypeCodeWithoutUnknownOptions(typeCode);
            // Runs after the base blocks, so option items follow the base items in the list.
            ParseTypeCodeToConfigurationItems(cleanedTypeCode);
            return _configurationItems;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetPlusSymbolPosition(string typeCode)
        {
            // Gives the index of the last base character, for example 3 for "ABCD+X1". With no
            // '+', it gives the last index of the whole string.
            int value = typeCode.IndexOf('+') - 1;
            if (value < 0)
            {
                value = typeCode.Length - 1;
            }

            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CreateStringWithAvailableOptions(ConfigurationOption option)
        {
            return option.PosibleValues.Select(pv => pv.Value).Concat(", ");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetTypeCodeWithoutUnknownOptions(string typeCode)
        {
            // With "ABCD+X1", the start is 4 and the length is 3, so "+X1" is kept together with
            // its '+'. With no '+', the length is 0 and an empty string is returned.
            int optionsStart = GetPlusSymbolPosition(typeCode) + 1;
            int optionsLength = typeCode.Length - optionsStart;
            _logger.DebugLog(string.Format("There is no fields specified in IECTypeCode block. Decoding starts from: ({0} index).", optionsStart - 1) + string.Format("Fields count to decode: {0}", optionsLength));
            if (optionsLength != 0)
            {
                return typeCode.Substring(optionsStart, optionsLength);
            }

            _logger.DebugLog(LangResourceCommon.NoPlusSymbolInTypeCode);
            return string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ConfigurationOptionValue IdentifyConfigurationValue(TypeCodeCombination field, string value)
        {
            // Compares with ==, so the match is exact and case-sensitive, and the first matching
            // entry wins.
            ConfigurationOptionValue configurationOptionValue = field.PosibleValues.FirstOrDefault(x => x.Value == value);
            if (configurationOptionValue == null)
            {
                // The message names the block identifier with the rejected value and lists the
                // allowed values.
                throw new InvalidTypeCodeException(string.Format(Translator.Translate(LangResourceCommon.ValueOfXIsNotAllowed), field.Identyfier + ", " + value, CreateStringWithAvailableOptions(field)));
            }

            return configurationOptionValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ParseTypeCodeToConfigurationItems(string typeCode)
        {
            ValidateTypeCodeWithoutOptions(typeCode);
            // Longest identifiers are tried first, and their matched text is removed before
            // shorter identifiers are tried, so a short identifier cannot match text that belongs
            // to a longer one.
            foreach (TypeCodeCombination current in _definition.Options.OrderByDescending(item => item.Identyfier.Length).ToList())
            {
                string value = CreateParsedConfigurationItem(typeCode, current);
                // An empty result means the default item was already added and there is nothing to
                // remove.
                if (string.IsNullOrEmpty(value))
                {
                    continue;
                }

                typeCode = typeCode.Replace(current.Identyfier + value, "");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ValidateTypeCode(string typeCode)
        {
            int index = GetPlusSymbolPosition(typeCode);
            foreach (TypeCodeCombination current in _definition.Fields)
            {
                if (current.Fields == null)
                {
                    _logger.DebugLog("Cannot decode current type code! TypeCode Definition block: " + current.Identyfier + ".");
                    continue;
                }

                // A block is decoded only when its last field number minus one does not go beyond
                // the last base index. Blocks past the end of a short code are logged and skipped,
                // not rejected.
                if (current.Fields.LastOrDefault() - 1 <= index)
                {
                    AddPartialTypeCodeWithMultipleOptions(typeCode, current);
                }
                else
                {
                    _logger.DebugLog("TypeCode block " + current.Identyfier + " is out of range.");
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string CreateParsedConfigurationItem(string typeCodeWithoutOptions, TypeCodeCombination option)
        {
            // The identifier is put into the pattern as it is, followed by '-' and one or more
            // two-character groups.
            MatchCollection matchCollection = new Regex(string.Format("({0}-(.[0-9a-zA-Z-])+)", option.Identyfier)).Matches(typeCodeWithoutOptions);
            if (matchCollection.Count == 0)
            {
                // An option that is absent adds its definition default, so every option in the
                // definition yields exactly one item unless an exception occurs.
                _configurationItems.Add(CreateConfigurationItem((ConfigurationOptionValue) option.DefaultValue));
                return "";
            }

            if (matchCollection.Count > 1)
            {
                // An identifier that matches more than once is treated as ambiguous and rejects
                // the whole code.
                throw new InvalidTypeCodeException(string.Format(Translator.Translate("Not all options are present in type code: - {0}"), option.Identyfier));
            }

            // The value is the matched text that follows the identifier.
            string value = matchCollection[0].Value.Substring(option.Identyfier.Length);
            _configurationItems.Add(CreateConfigurationItem(IdentifyConfigurationValue(option, value)));
            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddPartialTypeCodeWithMultipleOptions(string typeCode, TypeCodeCombination option)
        {
            string fields = typeCode.GetFields(option.Fields);
            ConfigurationOptionValue value = IdentifyConfigurationValue(option, fields);
            _configurationItems.Add(CreateConfigurationItem(value));
            if (option.Fields.Length > 1)
            {
                // Adds one item per field position, paired with the value character at the same
                // index. For example, Fields {5, 6} with value "AB" gives items ("5", "A") and
                // ("6", "B"), after the combined item.
                _configurationItems.AddRange(option.Fields.Select((field, index) => _configurationItemFactory.CreateItem(field.ToString(), value.Value[index].ToString())));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ValidateTypeCodeWithoutOptions(string typeCode)
        {
            // An empty options string passes; otherwise the whole string must be one or more '+'
            // groups of letters and digits.
            if (!typeCode.IsNullOrEmpty() && !typeCode.IsExactMatch(@"(\+[0-9a-zA-Z]+)+"))
            {
                throw new InvalidTypeCodeException(Translator.Translate(LangResourceCommon.CodeMustStartWithType));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ValidateTypeCodeLength(string typeCode)
        {
            int length = typeCode.IndexOf('+');
            // Only the part before the first '+' is measured; options do not count toward the
            // limits.
            string a = length > -1 ? typeCode.Substring(0, length) : typeCode;
            if (a.Length > 63)
            {
                throw new InvalidTypeCodeException(TypeCodeIsTooLongLog);
            }

            if (a.Length < 28)
            {
                throw new InvalidTypeCodeException(TypeCodeIsTooShortLog);
            }

            // Recorded only after both bounds pass, so a rejected code leaves the previous length
            // in place.
            _definition.BaseTypeCodeLength = a.Length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ConfigurationItem> GetConfiguration()
        {
            // Returns the live list from the last Decode, without copying.
            return _configurationItems;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ConfigurationItem CreateConfigurationItem(ConfigurationOptionValue option)
        {
            // Creates the item from the value's Name and Value, through the injected factory.
            return _configurationItemFactory.CreateItem(option.Name, option.Value);
        }
    }
}
