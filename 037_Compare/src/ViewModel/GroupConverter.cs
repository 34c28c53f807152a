using System;
using System.Globalization;
using System.Windows.Data;

namespace Compare.ViewModel
{
    /// <summary>
    /// Builds a group header label from a grouped collection view's group.
    /// </summary>
    public class GroupConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //指定group分组
            if (value is CollectionViewGroup group)
            {
                // The label comes from the first item only, so an empty group gets an empty
                // string.
                if (group.Items.Count > 0)
                {
                    //拿到第一个分组的字段
                    var p0 = group.Items[0] as CompareParameter;
                    if (p0 != null)
                    {
                        // GroupIndex 2 and GroupName "A" give "2组：A".
                        return p0.GroupIndex.ToString() + "组：" + p0.GroupName;
                    }
                }
            }

            // Also returned for values that are not groups and for first items that are not
            // CompareParameter.
            return string.Empty;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Bindings that use this converter must be one-way.
            throw new NotSupportedException();
        }

        #endregion
    }
}
