/*
 * Keeps translation entries in a collection that can reorder itself with any IComparer, and
 * supplies random colors drawn from a palette of 20 that is built once, when the generator type is
 * first used.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Components
{
    /// <summary>
    /// inherits Collection to provide advanced operations required for 
    /// sorting and inserting
    /// </summary>
    public class TranslationsCollection : Collection<ITranslationEntry>
    {
        private readonly IWizardComponent owner;

        internal TranslationsCollection(IWizardComponent owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, ITranslationEntry item)
        {
            base.InsertItem(index, item);
        }

        /// <summary>
        /// Exchange sort: each position i is compared with every later j, and the two swap when the
        /// earlier one compares greater, so position i ends up holding the smallest remaining
        /// entry. Equal entries may change their order.
        /// </summary>
        public virtual void Sort(IComparer comparer)
        {
            for (int i = 0; i < Count; i++)
            {
                for (int j = i + 1; j < Count; j++)
                {
                    if (comparer.Compare(this[i], this[j]) > 0)
                    {
                        Swap(i, j);
                    }
                }
            }
        }

        private void Swap(int i, int j)
        {
            // Writes go through the indexer, so Collection's SetItem runs for both positions.
            ITranslationEntry temp = this[j];
            this[j] = this[i];
            this[i] = temp;
        }
    }

    public class RandomColorsGenerator
    {
        private static Color[] baseColors;

        private static Random random;

        static RandomColorsGenerator()
        {
            Int32 colorCount = 20;
            random = new Random();

            baseColors = new Color[colorCount];
            Enumerable.Range(0, colorCount).ForEach(index =>
                baseColors[index] = Color.FromArgb(
                    random.Next(0, 255),
                    random.Next(0, 255),
                    random.Next(0, 255)));
        }

        public static Color Get()
        {
            // Every call reuses the shared Random and the same palette, so colors repeat across
            // calls.
            return baseColors[random.Next(0, baseColors.Length - 1)];
        }
    }
}
