using System;
using System.ComponentModel;

namespace DRAVEVIO.DriveStartup.Controls.Common
{
    /// <summary>
    /// A value object containing <see cref="IGridDataProvider" /> and <see cref="IGridDataUpdater" />
    /// </summary>
    /// <typeparam name="T">The type</typeparam>
    public class ValueTreeGridViewNode<T> : TreeGridViewNode, IGridDataProvider, IGridDataUpdater
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public virtual T Value { get; private set; }

        public ValueTreeGridViewNode(T value)
        {
            Value = value;
            // A value that tells of its changes redraws the grid (OnValueChanged).
            if (value is INotifyPropertyChanged notifying)
                notifying.PropertyChanged += OnValueChanged;
        }


        private void OnValueChanged( object sender, PropertyChangedEventArgs e )
        {
            // Any property change on the bound value redraws the grid.
            RefreshTreeGridView();
        }

        #region IGridDataProvider members
        /// <summary>
        /// Determines whether the specified column can be edited.
        /// </summary>
        /// <param name="column">The column index.</param>
        /// <returns>
        /// <c>True</c> if the column is editable; otherwise, <c>False</c>.
        /// </returns>
        public virtual bool AllowEdit(int column)
        {
            // The column index is matched against the order in which TypeDescriptor lists T's
            // properties, so column n stands for the n-th property of T.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));
            // An index past the last property is treated as not editable instead of throwing.
            if (column >= properties.Count)
                return false;

            return !properties[column].IsReadOnly;
        }


        /// <summary>
        /// Converts a specified object to the current value.
        /// </summary>
        /// <param name="value">The value from the grid.</param>
        /// <param name="prop">The property.</param>
        /// <returns>
        /// The converted value.
        /// </returns>
        /// <developernote>Subclasses may override this method to arbitrarily change the value; the default behavior is to use the TypeConverter of the given property.</developernote>
        /// <summary>The value of the column-th property of T (null past the last one).</summary>
        public virtual object GetValue(int column)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));
            return column < properties.Count ? properties[column].GetValue(Value) : null;
        }

        /// <summary>Sets the column-th property of T, the value converted by <see cref="ConvertValue"/>.</summary>
        public virtual void SetValue(object value, int column)
        {
            PropertyDescriptor prop = TypeDescriptor.GetProperties(typeof(T))[column];
            prop.SetValue(Value, ConvertValue(value, prop));
        }

        protected virtual object ConvertValue(object value, PropertyDescriptor prop)
        {
            // Uses the property's TypeConverter; it throws when the converter cannot handle the
            // value's type.
            return prop.Converter.ConvertFrom(value);
        }
        #endregion
    }
}
