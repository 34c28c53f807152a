/*
 * Compares the parameters of a source and a target parameter source and returns the comparison
 * results sorted by address. Compare reads each source's item type from its attribute and builds a
 * key-to-item dictionary from the source, keeping the first item per key. It then reads the target
 * items as a list and groups them by the same key. Each group is paired with its source entry and
 * removed from the dictionary, so any source entries left over are reported as OnlySource.
 * Progress messages are raised at each stage, and items are always read in English.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.ParameterComparer.Properties;


namespace DRAVEVIO.ParameterComparer
{
    public class ParameterComparer : INotifyProgress
    {

        private ComparisonKeyType comparisonType;

        public ParameterComparer()
        {
            // An empty handler is subscribed so ProgressChanged can be raised without a null
            // check.
            ProgressChanged += (sender, args) => { };
            ComparisonType = ComparisonKeyType.Address;
        }

        public ComparisonKeyType ComparisonType
        {
            get { return comparisonType; }
            set { comparisonType = value; }
        }

        public ComparisonResult[] Compare(IParameterSource sourceParameters, IParameterSource targetParameters)
        {
            List<ComparisonResult> resultItems = new List<ComparisonResult>();

            // SingleOrDefault throws if a source type carries more than one
            // ParameterSourceItemTypeAttribute; without the attribute, the base
            // ParameterSourceItem type is assumed.
            var sourceItemTypeAttribute = sourceParameters.GetType().GetCustomAttributes(typeof(ParameterSourceItemTypeAttribute), true).SingleOrDefault() as ParameterSourceItemTypeAttribute;
            Type sourceItemType = sourceItemTypeAttribute != null ? sourceItemTypeAttribute.ItemType : typeof(ParameterSourceItem);
            var targetItemTypeAttribute = targetParameters.GetType().GetCustomAttributes(typeof(ParameterSourceItemTypeAttribute), true).SingleOrDefault() as ParameterSourceItemTypeAttribute;
            Type targetItemType;
            bool useComparisonKey;

            targetItemType = targetItemTypeAttribute != null ? targetItemTypeAttribute.ItemType : typeof(ParameterSourceItem);
            // Sub-keys are added to the key only when both sides use the same item type, because
            // only then can both sides be expected to produce comparable sub-keys.
            useComparisonKey = (sourceItemType == targetItemType);

            ProgressChanged(this, new ProgressEventArgs(Resources.ComparingExtPrmText));
            var sourceContent = GetParameterDictionary(sourceParameters, useComparisonKey);

            ProgressChanged(this, new ProgressEventArgs(Resources.ComparingTargetDevParmaText));
            var targetItems = GetParameterSourceItems(targetParameters);

            ProgressChanged(this, new ProgressEventArgs(Resources.SearchingParmameterDifferenceText));
            CompareParameterDictionaries(sourceItemType, targetItemType, useComparisonKey, targetItems, sourceContent, resultItems);

            // Results are ordered by address even when ComparisonType is Name, so the output order
            // does not depend on the key used for matching.
            resultItems.Sort(new Comparison<ComparisonResult>(CompareItems));
            return resultItems.ToArray();
        }

        private void CompareParameterDictionaries(Type sourceItemType, Type targetItemType, bool useComparisonKey,
                                                  List<ParameterSourceItem> targetItems,
                                                  Dictionary<string, ParameterSourceItem> sourceContent, List<ComparisonResult> resultItems)
        {
            Type comparisonItemType;
            // This is null when neither item type is assignable from the other.
            comparisonItemType = GetComparisonItemType(sourceItemType, targetItemType);
            // Target items are grouped rather than keyed directly, so several target items with
            // one key each get a result paired with the same source item.
            var items = useComparisonKey ? targetItems.GroupBy(GetComparisonKey) : targetItems.GroupBy(GetKey);

            var itemsOrdered = items.OrderBy(item => item.Key);

            foreach (var item in itemsOrdered)
            {
                ParameterSourceItem sourceItem;
                // sourceItem stays null when the source has no item with this key.
                sourceContent.TryGetValue(item.Key, out sourceItem);

                foreach (ParameterSourceItem targetItem in item)
                {
                    // Forbidden target items are reported as MismatchType.None without comparing
                    // their values.
                    if (targetItem.State == ParameterState.Forbidden)
                    {
                        resultItems.Add(new ComparisonResult(comparisonItemType)
                        {
                            Source = sourceItem,
                            Target = targetItem,
                            MismatchType = MismatchType.None,
                        });
                    }
                    else
                    {
                        resultItems.Add(ObjectComparer.Compare(sourceItem, targetItem, comparisonItemType));
                    }
                }

                // Removing matched keys leaves only the source items that have no target
                // counterpart.
                sourceContent.Remove(item.Key);
            }

            foreach (var item in sourceContent.Values)
            {
                resultItems.Add(new ComparisonResult(comparisonItemType)
                {
                    Source = item,
                    MismatchType = MismatchType.OnlySource
                });
            }
        }

        private Type GetComparisonItemType(Type sourceItemType, Type targetItemType)
        {
            if (sourceItemType == targetItemType)
                return sourceItemType;
            // For example, with a base source type and a derived target type, the base type is
            // used for the comparison.
            if (sourceItemType.IsAssignableFrom(targetItemType))
                return sourceItemType;
            if (targetItemType.IsAssignableFrom(sourceItemType))
                return targetItemType;
            return null;
        }

        private string GetComparisonKey(ParameterSourceItem item)
        {
            // The sub-keys are joined with the address delimiter and appended straight after the
            // key. For example, key "P1" with sub-keys "a" and "b" gives "P1" + "a" + delimiter +
            // "b".
            return GetKey(item) + string.Join(ParameterSourceItem.ParameterAddressDelimiter, item.GetSubKeys());
        }

        private string GetKey(ParameterSourceItem item)
        {
            switch (ComparisonType)
            {
                case ComparisonKeyType.Address:
                    return item.Address;
                default:
                    // Every value other than Address falls back to matching by name.
                    return item.Name;
            }
        }

        private Dictionary<string, ParameterSourceItem> GetParameterDictionary(IParameterSource source, bool useComparisonKey)
        {
            Dictionary<string, ParameterSourceItem> dictionary = new Dictionary<string, ParameterSourceItem>();
            DriveLanguageEnum driveLanguageEnum = GetDefaultDriveLanguage().DriveLanguageEnum;
            foreach (ParameterSourceItem item in source.GetParameterItems(driveLanguageEnum))
            {
                string key = useComparisonKey ? GetComparisonKey(item) : GetKey(item);
                ProgressChanged(this, new ProgressEventArgs(Resources.ExtParamInfoName + item.Name));
                Trace.WriteLine(Resources.ExtParamInfoAddress + item.Address);
                // When two source items share a key, the first is kept and later ones are skipped,
                // while the progress and trace output still covers them.
                if (!dictionary.ContainsKey(key))
                    dictionary.Add(key, item);
            }
            return dictionary;

        }

        private List<ParameterSourceItem> GetParameterSourceItems(IParameterSource source)
        {
            List<ParameterSourceItem> items = new List<ParameterSourceItem>();
            IDriveLanguageSourceItem language = this.GetDefaultDriveLanguage();
            foreach (ParameterSourceItem item in source.GetParameterItems(language.DriveLanguageEnum))
            {
                ProgressChanged(this, new ProgressEventArgs(Resources.DriveParamInfoName + item.Name));
                items.Add(item);
            }
            return items;
        }

        #region INotifyProgress Members

        public event EventHandler<ProgressEventArgs> ProgressChanged;

        /// <summary>
        /// Progress is reported only as text messages, never as a percentage.
        /// </summary>
        public bool SupportPrecentage { get { return false; } }


        #endregion

        protected IDriveLanguageSourceItem GetDefaultDriveLanguage()
        {
            // A new English language item is created on each call and used for both the source and
            // the target reads.
            return new DriveLanguageSourceItem(new DriveLanguage(DriveLanguageEnum.English, true));
        }

        private int CompareItems(ComparisonResult x, ComparisonResult y)
        {

            // Source is null for results built from target-only items, so the target's address is
            // used for sorting instead.
            string xKey = ((IParameterSourceItem)(x.Source ?? x.Target)).Address;
            string yKey = ((IParameterSourceItem)(y.Source ?? y.Target)).Address;

            return AlphanumericComparer.Default.Compare(xKey, yKey);
        }
    }
}
