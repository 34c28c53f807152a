/*
 * Picks the icon path for a dialog by its DialogType. Warning and Error each get their own icon.
 * Information, Confirmation, values with no case of their own and anything that is not a
 * DialogType all fall back to InformationIcon.png. The path is returned as a plain relative string
 * for the binding to use.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Core.Lib.UserControls.MessageWindowServices;
using JetBrains.Annotations;

namespace Core.UserControls.NotificationBoxServices.Converters 
{
    /// <summary>
    ///     Gets triggered every time "DialogType" changes
    ///     Converts the dialog type to an appropriate image path
    ///     Information/Ok -> InformationIcon.png
    ///     Warning -> WarningIcon.png
    ///     Error -> ErrorIcon.png
    ///     Confirmation -> InformationIcon.png
    /// </summary>
    internal class DialogTypeToImageSourceConverter : IValueConverter
    {
        [NotNull]
        public object Convert(
            object value,
            [NotNull] Type targetType,
            object parameter,
            CultureInfo culture
        )
        {
            // since we prevent a Dialogs from appearing without a DialogType, this should never happen
            string dialogTypeIconPath;
            // The pattern match sends null and values of other types down the Information branch.
            // Because of that, a binding that has not been set yet still gets an icon.
            switch (value is DialogType type ? type : DialogType.Information)
            {
                case DialogType.Information:
                    dialogTypeIconPath = "../../Contents/Images/UserControls/MessageWindow/InformationIcon.png";
                    break;
                case DialogType.Warning:
                    dialogTypeIconPath = "../../Contents/Images/UserControls/MessageWindow/WarningIcon.png";
                    break;
                case DialogType.Confirmation:
                    dialogTypeIconPath = "../../Contents/Images/UserControls/MessageWindow/InformationIcon.png";
                    break;
                case DialogType.Error:
                    dialogTypeIconPath = "../../Contents/Images/UserControls/MessageWindow/ErrorIcon.png";
                    break;
                // This covers enum values that no case names, such as a number cast to DialogType.
                default:
                    dialogTypeIconPath = "../../Contents/Images/UserControls/MessageWindow/InformationIcon.png";
                    break;
            }
            // The paths are relative, so the binding target resolves them against its own base
            // location.
            return dialogTypeIconPath;
        }
        /// <summary>
        /// ConvertBack does not turn a path back into a DialogType. It returns whatever value it is
        /// given.
        /// </summary>
        [NotNull]
        public object ConvertBack(
            [NotNull] object value,
            [NotNull] Type targetType,
            object parameter,
            CultureInfo culture
        ) => value;
    }
}
