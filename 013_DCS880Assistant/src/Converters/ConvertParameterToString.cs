/*
 * WPF value converters that turn drive and parameter view-model values into display strings,
 * mostly through the LocalizationProvider held in FactoryInstanceContainer.Localization.
 * Translations are looked up on every Convert call. The parameter-list converter formats each
 * entry with a localized pattern, and its ConvertBack pulls the group and index back out of
 * strings with a leading numeric prefix. The unit converter maps the localized word for "none" to
 * an empty string and back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Core.Lib.BaseClass;
using Core.Lib.Localization;
using System.Text.RegularExpressions;
using Core.Lib;
using Core.Lib.Utils;

namespace DCS880_Assistant.Converters
{
    /// <summary>
    /// Maps a DriveFaultState to a localized status word and falls back to "-" when no localization
    /// is available or the value is of another type.
    /// </summary>
    public class DriveStatusToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Localization can be unset, for example before the provider is created, so a
            // placeholder is shown instead of throwing.
            if (FactoryInstanceContainer.Localization == null)
                return "-";

            LocalizationProvider local = FactoryInstanceContainer.Localization;

            if (local == null)
                return "-";

            // A null value also fails this type test, so it yields "-" as well.
            if (!(value is ViewModel.DriveFaultState))
                return "-";

            ViewModel.DriveFaultState status = (ViewModel.DriveFaultState)value;

            // Only Fault and Warning have their own keys; every other enum value is shown as "ok".
            if (status == ViewModel.DriveFaultState.Fault)
                return local.Translate("shared_drive_state", "fault");
            else if (status == ViewModel.DriveFaultState.Warning)
                return local.Translate("shared_drive_state", "warning");

            return local.Translate("shared_drive_state", "ok");
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // UnsetValue tells the binding engine that no value is produced, so edits in the
            // target are not written back to the source.
            return System.Windows.DependencyProperty.UnsetValue;
        }
    }

    /// <summary>
    /// Convert parameter list to list of string
    /// </summary>
    public class ParameterListToStringListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a non-null List<ParameterViewModel>; the cast and Count rely on
            // that.
            List<ParameterViewModel> paramList = (List<ParameterViewModel>)value;
            List<string> resultList = new List<string>(paramList.Count);

            for (int i = 0; i < paramList.Count; i++)
            {
                // The localized pattern receives name as {0}, group as {1} and index as {2}; the
                // output keeps the input order.
                resultList.Add(string.Format(
                    Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("interface", "communication_result"),
                    paramList[i].Name, paramList[i].Group, paramList[i].Index));
            }

            return resultList;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The pattern needs three slash-separated digit runs followed by ": ", for example
            // "3/12/0: Speed" gives group 3 and idx 12; the third number is not used.
            Regex customMatchStringReg = new Regex(@"(\d+)/(\d+)/(\d+): ");

            // Capacity is preset to the input count; the result holds one (group, index) tuple per
            // input string.
            List<Tuple<int, int>> resultList = new List<Tuple<int, int>>(((List<string>)value).Count);

            foreach (string cur in ((List<string>)value))
            {
                int group, idx;

                var result = customMatchStringReg.Match(cur);
                group = System.Convert.ToInt32(result.Groups[1].Value);
                idx = System.Convert.ToInt32(result.Groups[2].Value);

                resultList.Add(Tuple.Create<int, int>(group, idx));
            }

            return resultList;
        }
    }

    /// <summary>
    /// Convert input parameter to display string
    /// </summary>
    public class InputParameterToDisplayStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return "-";

            ViewModel.IOParameter param = (ViewModel.IOParameter)value;

            // Without any connector pin there is nothing to label, so "-" is shown whatever the
            // name.
            if (param.ConnectorPins.Any() == false)
                return "-";

            string paramName;

            //linked parameter only live in a single parameter index. so we can just use the first parameter
            //for the naming
            if (param.MeaningOverride != null)
                paramName = param.MeaningOverride;
            else
            {
                // Only the first attached parameter is named; a fourth format argument of "+"
                // marks that more than one parameter is attached, and it is empty for exactly one.
                ParameterViewModel paramVm = param.AttachedParameters.FirstOrDefault();

                if (paramVm != null)
                    paramName = string.Format(Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("converters", "link_par_name"),
                        paramVm.Group, paramVm.Index, paramVm.Name,
                        (param.AttachedParameters.Count() > 1) ? "+" : "");
                else
                    paramName = "-";
            }

            // The first connector pin always leads the text; the Id, when present, is placed
            // between the pin and the name.
            if (param.Id == null)
                return param.ConnectorPins[0] + " - " + paramName;

            return param.ConnectorPins[0] + " (" + param.Id + " - " + paramName;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return System.Windows.DependencyProperty.UnsetValue;
        }
    }

    /// <summary>
    /// Passes values through as strings in both directions and keeps null as null.
    /// </summary>
    public class NotEnergizedToHyphenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            return value.ToString();
        }
    }

    /// <summary>
    /// Hides the localized "none" unit by showing an empty string, and turns blank input back into
    /// that word so the stored value stays the same.
    /// </summary>
    public class NoUnitToEmptyStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Value must be non-null because ToString is called directly.
            string val = value.ToString();
            if (val == Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("shared_strings", "none"))
                return "";

            return val;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            string val = value.ToString();
            // Whitespace-only input counts as blank here, so "  " also becomes the localized
            // "none".
            if (string.IsNullOrWhiteSpace(val))
                return Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("shared_strings", "none");

            return val;
        }
    }
}
