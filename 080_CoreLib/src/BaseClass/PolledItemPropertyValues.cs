/*
 * Snapshots a data item's value and limits, then compares a live item against that snapshot to
 * tell whether anything has changed since.
 */
namespace Core.Lib.BaseClass
{
    using System;

    using Interface;

    public class PolledItemPropertyValues
    {
        public PolledItemPropertyValues()
        {
        }

        /// <summary>
        /// A null item leaves Value, Min and Max all null.
        /// </summary>
        public PolledItemPropertyValues(IDataItem dataItem)
        {
            if (dataItem != null)
            {
                Value = dataItem.Value;
                Min = dataItem.ValueMin;
                Max = dataItem.ValueMax;
            }
        }

        public object Max { get; set; }

        public object Min { get; set; }

        public object Value { get; set; }

        /// <summary>
        /// Returns false for a null item; a stored null Value matches only a null item value, and
        /// the limits are then not compared.
        /// </summary>
        public bool AreValuesSame(IDataItem dataItem)
        {
            if (dataItem == null)
            {
                return false;
            }

            if (Value == null)
            {
                if (dataItem.Value != null)
                {
                    return false;
                }

                return true;
            }

            if (dataItem.Value == null)
            {
                return false;
            }

            // Equality follows the stored object's Equals, so a boxed int 5 does not equal a boxed
            // long 5.
            if (!Value.Equals(dataItem.Value))
            {
                return false;
            }

            // Limits are compared only when the item reports one; a snapshot with a null Min here
            // counts as changed.
            if (dataItem.ValueMin != null)
            {
                if (!Equals(Min, dataItem.ValueMin))
                {
                    return false;
                }
            }

            if (dataItem.ValueMax != null)
            {
                if (!Equals(Max, dataItem.ValueMax))
                {
                    return false;
                }
            }

            // Limits the item reports as null are skipped, so they never count as a change.
            return true;
        }

    }
}
