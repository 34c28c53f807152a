/*
 * Lets a bound grid sort translation entries by any column: entries are ordered by the text of the
 * chosen property, reversed for descending order, and then the grid is told to reload.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
    public class ConfigpkgTranslationsList : BindingList<ITranslationEntry>
    {
        public ConfigpkgTranslationsList (IList<ITranslationEntry> list) : base(list)
        {
        }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            // The sort runs in place on the wrapped list, so the list passed to the constructor
            // must be a List<T> for this cast to work.
            var orderedList = (List<ITranslationEntry>)Items;

            orderedList.Sort(delegate (ITranslationEntry x, ITranslationEntry y)
            {
                object xval, yval;

                xval = prop.GetValue(x);
                yval = prop.GetValue(y);

                // Nulls sort first; other values compare as text, so 10 comes before 9.
                if (xval == yval)
                    return 0;
                else if (xval == null)
                    return -1;
                else if (yval == null)
                    return 1;

                return xval.ToString().CompareTo(yval.ToString());
            });

            // Descending order is the ascending result reversed.
            if (direction == ListSortDirection.Descending)
                orderedList.Reverse();
            
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override bool SupportsSortingCore
        {
            get 
            { 
                return true; 
            }
        }

    }
}
