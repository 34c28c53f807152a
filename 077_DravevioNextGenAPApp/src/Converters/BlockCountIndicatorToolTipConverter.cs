/*
 * Builds tooltip text for the block count column by feeding the bound values into a localized
 * format template; converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Dravevio.Tools.Common.Localization;

namespace Dravevio.NextGenAP.App.Converters
{
    /// <summary>
    /// Converter of the block count indicator column for the tooltips
    /// </summary>
   public class BlockCountIndicatorToolTipConverter:IMultiValueConverter
   {
       public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
       {
           // The values array fills the params argument directly, so {0} takes the first bound
           // value, {1} the second, and so on.
           return string.Format(LocalizationManager.Instance[this, "$UI_Pm_Cockpit_BlockCountText"], values);
       }

       public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
       {
           throw new NotSupportedException();
       }
   }
}
