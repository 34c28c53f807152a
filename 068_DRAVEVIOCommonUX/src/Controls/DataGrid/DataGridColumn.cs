/*
 * The base for this library's DataGrid columns. It adds status, refresh, highlight and alignment
 * settings as dependency properties. Each Visibility change bumps the owning grid's
 * RefreshCounter. CycleSortDirection steps the column's SortDirection through ascending,
 * descending and unsorted using a private counter.
 */
using System.Windows;
using System.Windows.Controls;
using DRAVEVIO.CommonUX.Utils;
using System.ComponentModel;
using System;

namespace DRAVEVIO.CommonUX.Controls.DataGrid
{
    public abstract class DataGridColumn : System.Windows.Controls.DataGridBoundColumn
    {
        #region Custom attached properties

        /// <summary>
        /// The DP field name doubles "Property" because the CLR property itself is called
        /// CellStatusProperty; its string value is stored, not interpreted, here.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty CellStatusPropertyProperty =
            DependencyProperty.Register("CellStatusProperty", typeof(string), typeof(DataGridColumn));

        public string CellStatusProperty
        {
            get { return (string) GetValue(CellStatusPropertyProperty); }
            set { SetValue(CellStatusPropertyProperty, value); }
        }

        /// <summary>
        /// Starts at 0; only the value changing matters to listeners.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty RefreshCounterProperty =
            DependencyProperty.Register("RefreshCounter", typeof(int), typeof(DataGridColumn), new PropertyMetadata(0));

        public int RefreshCounter
        {
            get { return (int) GetValue(RefreshCounterProperty); }
            set { SetValue(RefreshCounterProperty, value); }
        }

        [HideFromDocumentation] public static readonly DependencyProperty IsHighlightedProperty =
            DependencyProperty.Register("IsHighlighted", typeof(bool), typeof(DataGridColumn),
                new PropertyMetadata(false));

        public bool IsHighlighted
        {
            get { return (bool) GetValue(IsHighlightedProperty); }
            set { SetValue(IsHighlightedProperty, value); }
        }

        /// <summary>
        /// Defaults to Left.
        /// </summary>
        [HideFromDocumentation] public static readonly DependencyProperty AlignmentProperty =
            DependencyProperty.Register("Alignment", typeof(DataGridColumnAlignment), typeof(DataGridColumn),
                new PropertyMetadata(DataGridColumnAlignment.Left));

        public DataGridColumnAlignment Alignment
        {
            get { return (DataGridColumnAlignment) GetValue(AlignmentProperty); }
            set { SetValue(AlignmentProperty, value); }
        }

        #endregion

        /// <summary>
        /// The handler fires only on later changes, not for the initial visibility.
        /// </summary>
        public DataGridColumn()
        {
        }

        /// <summary>
        /// The base runs first so the new Visibility is in place before the owner is notified.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == VisibilityProperty)
                VisibilityChangedHandler(this, EventArgs.Empty);
        }

        /// <summary>
        /// The cast requires that an owner, if any, is this library's DataGrid. Incrementing the
        /// counter gives bindings on it a changed value to react to.
        /// </summary>
        private void VisibilityChangedHandler(object sender, EventArgs e)
        {
            if (DataGridOwner != null)
                ((DataGrid) DataGridOwner).RefreshCounter++;
        }
        
        /// <summary>
        /// Per-column position in the sort cycle: 0, 1 or 2.
        /// </summary>
        private int sortCycleIndex = 0;
        /// <summary>
        /// Trace from 0: Ascending (index 1), then Descending (index 2), then null (back to 0). The
        /// cycle follows its own counter, not the current SortDirection, so a direction set
        /// elsewhere does not move it.
        /// </summary>
        public void CycleSortDirection()
        {
            if (sortCycleIndex == 0)
            {
                SortDirection = ListSortDirection.Ascending;
                sortCycleIndex++;
                return;
            }
            
            if (sortCycleIndex == 1)
            {
                SortDirection = ListSortDirection.Descending;
                sortCycleIndex++;
                return;
            }
            
            SortDirection = null;
            sortCycleIndex = 0;
        }
    }
}
