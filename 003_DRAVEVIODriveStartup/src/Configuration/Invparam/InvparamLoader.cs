/*
 * Loads an option workbook through the base multi-sheet reader and turns its worksheets into
 * configuration bindings and merged configuration options. The constructor gives each worksheet a
 * reader by testing its name: the extra-info sheet yields bindings, and four predicates sort the
 * other sheets by the element types that ConfigurationOptionParser splits out of the name. After
 * the base parse, ParseFile groups every parsed ConfigurationOption by identifier, merges each
 * group into one option and stores it in configuratinOption. GetOption, ListOptions and
 * GetTypeCodeDefinition read only that collection, so they see options only after ParseFile has
 * run; Clear empties it together with the base data.
 */
using DRAVEVIO.DriveStartup.Configuration.InvparamLoader;
using DRAVEVIO.DriveStartup.Configuration.InvparamLoader.Readers;
using DRAVEVIO.DriveStartup.Excel;
using DRAVEVIO.DriveStartup.Resources;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Services.Api.Configuration.InvparamLoader;
using DRAVEVIO.DriveStartup.Services.Configuration;
using DRAVEVIO.DriveStartup.Services.Configuration.InvparamLoader;
using DRAVEVIO.DriveStartup.Services.Configuration.TypeCode;
using DRAVEVIO.DriveStartup.Utils;

using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Configuration.Invparam
{
    public class InvparamLoader : MultiExcelReader, ITypeCodeDefinitionProvider, IConfigurationOptionsProvider, IConfigurationBindingsProvider
    {
        /// <summary>
        /// Merged options, one per identifier, looked up by item name; refilled from the reader
        /// data on each ParseFile.
        /// </summary>
        readonly ConfiguratinOptionCollection configuratinOption = new ConfiguratinOptionCollection();

        /// <summary>
        /// Registers the readers of the option file's worksheets; a worksheet goes to the first
        /// reader whose test its name passes.
        /// </summary>
        public InvparamLoader(IExcelProvider excelProvider, IDSLoggerManager loggerManager) : base(excelProvider, loggerManager)
        {
            // Bindings come only from the worksheet whose name equals the extra-info sheet name;
            // the other four readers all produce ConfigurationOption records that
            // CreateConfigurationOptions later merges by identifier.
            RegisterReader(new ConfigurationBindingsReader(loggerManager)).ApplyWhen(ws => ws.Name == InvparamFormatDefs.ConfigFile.ExtraInfo);
            RegisterReader<ConfigurationOption>(new BaseTypeCodeOptionsGroupReader(loggerManager)).ApplyWhen(IsBaseTypeCodeOptionsGroup);
            RegisterReader<ConfigurationOption>(new BaseTypeCodeOptionsReader(loggerManager)).ApplyWhen(IsBaseTypeCodeOption);
            RegisterReader<ConfigurationOption>(new AdditionalTypeCodeOptionsGroupReader(loggerManager)).ApplyWhen(IsAdditionalTypeCodeOptionsGroup);
            RegisterReader<ConfigurationOption>(new AdditionalTypeCodeOptionsReader(loggerManager)).ApplyWhen(IsAdditionalTypeCodeOption);
        }

        /// <summary>
        /// Empties the merged options and, through ClearData, the base reader's parsed data, so
        /// both must be rebuilt by a new ParseFile.
        /// </summary>
        public void Clear()
        {
            configuratinOption.Clear();
            ClearData();
        }

        public IEnumerable<ConfigurationBinding> GetBindings()
        {
            return GetData<ConfigurationBinding>();
        }

        public ConfigurationOption GetOption(string itemName)
        {
            // An unknown name gives null rather than an exception, so callers must check the
            // result.
            if(configuratinOption.Contains(itemName))
            {
                return configuratinOption[itemName];
            }

            return null;
        }

        public TypeCodeDefinition GetTypeCodeDefinition()
        {
            // Built afresh from the merged options on every call; before ParseFile the collection
            // is empty.
            return TypeCodeDefinition.BuildFromConfigurationOptions(configuratinOption);
        }

        public IEnumerable<T> ListOptions<T>() where T : ConfigurationOption
        {
            // Filters by runtime type, so asking for TypeCodeCombination returns only the groups
            // that CreateOption built as that class.
            return configuratinOption.OfType<T>();
        }

        /// <summary>
        /// Customer configuration file
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="paramPrefix"></param>
        /// <param name="removeEmptyColumns"></param>
        public void ParseFile(string fileName, string paramPrefix, bool removeEmptyColumns)
        {
            m_loggerManager.DebugLog("InvparamLoader.ParseSiteConfigurationFile - parse " + fileName + " file. With param >" + paramPrefix + "<.");
            // The base parse fills the per-reader data; merging must come after it because
            // CreateConfigurationOptions reads that data.
            base.ParseFile(fileName, paramPrefix, removeEmptyColumns);

            CreateConfigurationOptions();
        }

        protected internal bool IsAdditionalTypeCodeOption(IWorksheet worksheet)
        {

            if (worksheet == null)
            {
                m_loggerManager.DebugLog($"InvparamLoader.IsAdditionalTypeCodeOption c - worksheet is null");
                return false;
            }

            // The worksheet name is split into typed elements, and each predicate decides from
            // those types alone.
            var elems = ConfigurationOptionParser<ConfigurationOptionElementType>.SplitToElements(worksheet.Name);
            if (elems == null || elems.Length == 0)
            {
                m_loggerManager.DebugLog(WorksheetInformation(worksheet, "InvparamLoader.IsAdditionalTypeCodeOption - worksheet does not meet requirement."));
                return false;
            }

            var firstElem = elems[0];
            // Only the first element is checked; later elements may be of any type, so a name
            // starting with an Option element passes whatever follows.
            bool hasStatus = firstElem == null ? false : firstElem.Type == ConfigurationOptionElementType.Option;

            if (!hasStatus)
            {
                m_loggerManager.DebugLog(TypeInformation(elems[0], worksheet, "InvparamLoader.IsAdditionalTypeCodeOption - worksheet does not meet requirement."));
            }

            return hasStatus;
        }

        protected internal bool IsAdditionalTypeCodeOptionsGroup(IWorksheet worksheet)
        {

            if (worksheet == null)
            {
                m_loggerManager.DebugLog($"InvparamLoader.IsAdditionalTypeCodeOption c - worksheet is null");
                return false;
            }

            var elems = ConfigurationOptionParser<ConfigurationOptionElementType>.SplitToElements(worksheet.Name);
            if (elems == null || elems.Length == 0)
            {
                m_loggerManager.DebugLog(WorksheetInformation(worksheet, "InvparamLoader.IsAdditionalTypeCodeOptionsGroup - worksheet does not meet requirement."));
                return false;
            }

            // Only a name with exactly one element, of type OptionsGroup, passes.
            if (elems.Length > 1)
            {
                m_loggerManager.DebugLog($"InvparamLoader.IsAdditionalTypeCodeOptionsGroup - Worksheet {worksheet.Name} has wrong identificator count {elems.Length}. Expected only 2 elements.");
                return false;
            }

            bool hasStatus = elems[0].Type == ConfigurationOptionElementType.OptionsGroup;

            if (!hasStatus)
            {
                m_loggerManager.DebugLog(TypeInformation(elems[0], worksheet, "InvparamLoader.IsAdditionalTypeCodeOptionsGroup - worksheet does not meet requirement."));
            }

            return hasStatus;
        }

        protected internal bool IsBaseTypeCodeOption(IWorksheet worksheet)
        {
            if (worksheet == null)
            {
                m_loggerManager.DebugLog($"InvparamLoader.IsAdditionalTypeCodeOption c - worksheet is null");
                return false;
            }

            var elems = ConfigurationOptionParser<ConfigurationOptionElementType>.SplitToElements(worksheet.Name);
            if (elems == null)
            {
                m_loggerManager.DebugLog(WorksheetInformation(worksheet, "InvparamLoader.IsBaseTypeCodeOption - worksheet does not meet requirement."));
                return false;
            }

            if (elems.Length == 0)
            {
                m_loggerManager.DebugLog(WorksheetInformation(worksheet, "InvparamLoader.IsBaseTypeCodeOption - worksheet does not meet requirement."));
                return false;
            }

            // Every element must be Field or ConfigFileId; All stops at the first element that is
            // neither, so only that element is logged.
            return elems.All(x =>
            {
                var isBase = x.Type == ConfigurationOptionElementType.Field || x.Type == ConfigurationOptionElementType.ConfigFileId;
                if (!isBase)
                {
                    m_loggerManager.DebugLog(TypeInformation(x, worksheet, "InvparamLoader.IsBaseTypeCodeOption - worksheet does not meet requirement."));
                }
                return isBase;
            });
        }

        protected internal bool IsBaseTypeCodeOptionsGroup(IWorksheet worksheet)
        {
            if (worksheet == null)
            {
                m_loggerManager.DebugLog($"InvparamLoader.IsAdditionalTypeCodeOption c - worksheet is null");
                return false;
            }

            var elems = ConfigurationOptionParser<ConfigurationOptionElementType>.SplitToElements(worksheet.Name);
            if (elems == null || elems.Length < 1)
            {
                m_loggerManager.DebugLog(WorksheetInformation(worksheet, "InvparamLoader.IsBaseTypeCodeOptionsGroup - worksheet does not meet requirement."));
                return false;
            }

            // A group name starts with FieldsGroup and continues with Field elements only; a lone
            // FieldsGroup passes because All over the empty rest is true.
            var hasStatus = elems[0].Type == ConfigurationOptionElementType.FieldsGroup;

            if (!hasStatus)
            {
                m_loggerManager.DebugLog(TypeInformation(elems[0], worksheet, "InvparamLoader.IsBaseTypeCodeOptionsGroup - worksheet does not meet requirement."));
                return false;
            }

            // hasStatus is always true here since the false case returned above, so the result is
            // the All test alone.
            hasStatus &= elems.Skip(1).All(x =>
            {
                var isField = x.Type == ConfigurationOptionElementType.Field;
                if (!isField)
                {
                    m_loggerManager.DebugLog(TypeInformation(x, worksheet, "InvparamLoader.IsBaseTypeCodeOptionsGroup - worksheet does not meet requirement."));
                }
                return isField;
            });

            return hasStatus;
        }

        /// <summary>
        /// The null-conditional reads let this run with a null element or worksheet; concatenation
        /// turns those nulls into empty text.
        /// </summary>
        static string TypeInformation(ConfigurationOptionElement<ConfigurationOptionElementType> element, IWorksheet worksheet, string message)
        {
            return "Problem with " + element?.Identyfier + " in " + worksheet?.Name
                + " worksheet. " + message;
        }


        #region Create configuration options

        /// <summary>
        /// Dereferences the worksheet, so callers use it only after their null check.
        /// </summary>
        private static string WorksheetInformation(IWorksheet worksheet, string message)
        {
            return worksheet.Name + " - " + message;
        }

        #region combine

        private ConfigurationOption CreateOption(string itemName, 
            IEnumerable<ConfigurationOptionValue> values, string noValueValue = null, 
            bool useRequiredRelationFormula = true)
        {
            var elems = ConfigurationOptionParser<ConfigurationOptionElementType>.SplitToElements(itemName);
            // Names made only of Field elements or only of Option elements become
            // TypeCodeCombination, which is not given noValueValue; mixed names become
            // ConfigurationOptionCombination. An empty element list passes the first All and so
            // yields TypeCodeCombination.
            if (elems.All(elem => elem.Type == ConfigurationOptionElementType.Field) || elems.All(elem => elem.Type == ConfigurationOptionElementType.Option))
            {
                return new TypeCodeCombination(itemName, values, m_loggerManager, useRequiredRelationFormula);
            }
            return new ConfigurationOptionCombination(itemName, values, m_loggerManager, noValueValue, useRequiredRelationFormula);
        }



        private void CreateConfigurationOptions()
        {
            // grup creation
            var combinations = GetData<ConfigurationOption>().GroupBy(co => co.Identyfier).ToList();

            // Clearing first makes a repeated ParseFile replace the collection instead of adding
            // the same identifiers again.
            configuratinOption.Clear();

            foreach (var combos in combinations)
            {
                var combination = MergeOptionsCombinations(combos);
                configuratinOption.Add(combination);
            }
        }

        private ConfigurationOption MergeOptionsCombinations(IEnumerable<ConfigurationOption> combinations)
        {
            // Neutral seed with empty name, no values and not required, so merging it with the
            // first item rebuilds that item through CreateOption under the item's identifier.
            ConfigurationOption result = new ConfigurationOptionCombination("", Enumerable.Empty<ConfigurationOptionValue>(), m_loggerManager, "", required: false);

            return combinations.Aggregate(result, (acc, item) =>
            {
                var accName = "";
                var combinationAcc = acc as ConfigurationOptionCombination;
                var combinationItem = item as ConfigurationOptionCombination;
                if (combinationAcc != null && combinationItem != null)
                {
                    // The origin is carried over only when both sides are
                    // ConfigurationOptionCombination, the accumulator has none and the item has
                    // one; otherwise accName stays empty, and it is passed as the new option's
                    // noValueValue.
                    if (string.IsNullOrEmpty((string)combinationAcc.Origin) && !string.IsNullOrEmpty((string)combinationItem.Origin))
                    {
                        accName = (string)combinationItem.Origin;
                    }
                }

                var toCheckValues = item.PosibleValues.ToList();
                var values = new List<ConfigurationOptionValue>();
                // Values are paired by Value. For example, accumulator A(1), B(2) and item B'(2),
                // C(3) give A(1), then B'(2) with related items from both B' and B, then C(3).
                foreach (var leftValue in acc.PosibleValues)
                {
                    // A matched item value is removed, so it pairs with at most one accumulator
                    // value; a second accumulator value with the same Value is kept unchanged.
                    var sameToCheckValue = toCheckValues.FirstOrDefault(x => x.Value == leftValue.Value);
                    if (sameToCheckValue != null)
                    {
                        toCheckValues.Remove(sameToCheckValue);
                        // The merged value keeps the item's name, value and meaning, while its
                        // related items gather both sides, the item's first.
                        values.Add(ConfigurationOptionValueFactory.CreateItem(sameToCheckValue.Name, sameToCheckValue.Value, sameToCheckValue.ValueMeaning,
                            sameToCheckValue.RelatedItems.Concat(leftValue.RelatedItems)));
                    }
                    else
                    {
                        values.Add(leftValue);
                    }
                }

                // Unmatched item values are appended, so the order is the accumulator's values,
                // then the item's leftovers.
                values.AddRange(toCheckValues);

                // Required is an OR over the whole group; it goes into CreateOption's last
                // parameter, useRequiredRelationFormula.
                var required = acc.Required || item.Required;
                // Every item in a group shares Identyfier, so from the first step on the result
                // carries the group's name.
                return CreateOption(item.Identyfier, values, accName, required);
            });
        }
        #endregion

        #endregion


    }
}
