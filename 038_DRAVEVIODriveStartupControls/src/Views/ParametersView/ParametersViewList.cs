/*
 * Holds the rows of a parameters grid and a binding list that can sort those rows in place.
 * ParametersViewGridItem is a plain holder of text, image and step values. ParametersViewList
 * wraps a list supplied by the caller, and its ApplySortCore orders the items by the text of the
 * chosen property. It then records that property and direction, which the overridden sort
 * properties report back to the binding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.Controls.Views.ParametersView
{
    /// <summary>
    /// Represents a parameter as displayed on the parameters view.
    /// </summary>
    public class ParametersViewGridItem
    {
        private string _board;
        private string _address;
        private string _name;
        private Image _downloaded;
        private string _value;
        private string _min;
        private string _max;
        private string _relatedStep;
        private IWizardStep _relatedStepObj;

        [LocalizedDisplayName("DS.ParametersViewGridItem.Board")]
        public virtual String Board { get { return _board; } set { _board = value; } }

        [LocalizedDisplayName("DS.ParametersViewGridItem.Address")]
        public virtual String Address { get { return _address; } set { _address = value; } }

        [LocalizedDisplayName("DS.ParametersViewGridItem.Name")]
        public virtual String Name { get { return _name; } set { _name = value; } }

        [LocalizedDisplayName("DS.ParametersViewGridItem.Downloaded")]
        public virtual Image Downloaded { get { return _downloaded; } set { _downloaded = value; } }

        [LocalizedDisplayName("DS.ParametersViewGridItem.Value")]
        public virtual String Value { get { return _value; } set { _value = value; } }

        [LocalizedDisplayName("DS.ParametersViewGridItem.Min")]
        public virtual String Min { get { return _min; } set { _min = value; } }

        [LocalizedDisplayName("DS.ParametersViewGridItem.Max")]
        public virtual String Max { get { return _max; } set { _max = value; } }

        [LocalizedDisplayName("DS.ParametersViewGridItem.RelatedStep")]
        public virtual String RelatedStep { get { return _relatedStep; } set { _relatedStep = value; } }

        [LocalizedDisplayName("DS.ParametersViewGridItem.RelatedStepObj")]
        public virtual IWizardStep RelatedStepObj { get { return _relatedStepObj; } set { _relatedStepObj = value; } }
    }

    /// <summary>
    /// This class represents the list of the ParametersViewGridItem objects
    /// It provides the sorting when the grid header is clicked
    /// </summary>
    public class ParametersViewList : BindingList<ParametersViewGridItem>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ParametersViewList(IList<ParametersViewGridItem> list) : base(list) { }

        /// <summary>
        /// Overriden property
        /// Indicates that the list supports the sorting
        /// </summary>
        protected override bool SupportsSortingCore
        {
            // Returning true lets a bound control request sorting, which routes to ApplySortCore.
            get { return true; }
        }

        /// <summary>
        /// These three fields change only in ApplySortCore; before the first sort the list reports
        /// unsorted, ascending, with no property.
        /// </summary>
        private bool _isSorted;
        private PropertyDescriptor _sortProperty;
        private ListSortDirection _sortDirection = ListSortDirection.Ascending;

        protected override bool IsSortedCore
        {
            get { return _isSorted; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return _sortProperty; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return _sortDirection; }
        }

        /// <summary>
        /// Performs the list sorting
        /// </summary>
        /// <param name="prop">Property descriptor for the sorting</param>
        /// <param name="direction">Sorting direction</param>
        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            // The cast requires the constructor argument to be a List<ParametersViewGridItem>,
            // otherwise it throws InvalidCastException; sorting it in place also reorders the
            // caller's list object.
            List<ParametersViewGridItem> items = (List<ParametersViewGridItem>)this.Items;

            items.Sort((x, y) => 
            {
                var x1 = prop.GetValue(x);

                var y1 = prop.GetValue(y);

                // Null values come first in an ascending sort.
                if (x1 == y1)
                    return 0;

                if (x1 == null)
                    return -1;

                if (y1 == null)
                    return 1;

                // Values are compared by their text, so "10" sorts before "9".
                return x1.ToString().CompareTo(y1.ToString());
            });

            // Descending is the ascending result reversed, so null values end up last.
            if (direction == ListSortDirection.Descending)
                items.Reverse();

            _sortProperty = prop;
            _sortDirection = direction;
            _isSorted = true;
        }
    }
}
