/*
 * Turns a parameter's drive value and its project counterpart into a status icon and a tooltip for
 * one row. UpdateStatus runs two separate chains of checks, one for the image and one for the
 * text. Both test the same conditions in the same order: missing from the device, null or NaN
 * value, read-only, absent from the project, then equal or different. The equality test picks its
 * comparison from the project item's value type. A shared blank bitmap is returned as the pin
 * image when the item is not pinned.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Controls.Properties;
using DRAVEVIO.Model.Configuration;

namespace DRAVEVIO.DriveStartup.Controls.Views.ActualParameters
{
    public partial class ParameterItem : BaseParameterItem
    {
        /// <summary>
        /// One 1x1 bitmap shared by every instance, so unpinned rows get an image without
        /// allocating a new one each time.
        /// </summary>
        private static readonly Image emptyPinImage;

        private string toolTipText;

        static ParameterItem()
        {
            emptyPinImage = new Bitmap(1, 1);
        }

        public ParameterItem(IParameter parameter, IDSLoggerManager loggerManager) : this(parameter, false, loggerManager)
        {
        }

        public ParameterItem(IParameter parameter, bool readOnly, IDSLoggerManager loggerManager) : base(parameter, readOnly, loggerManager)
        {
        }

        // A step item shown under its display name rather than its address.
        public ParameterItem(ParameterAddress address, string displayName, bool readOnly, IDSLoggerManager loggerManager) : base(address, readOnly, loggerManager)
        {
            Parameter = displayName;
        }

        [Browsable(false)]
        public virtual string TooltipText
        {
            get
            {
                return toolTipText;
            }
            private set
            {
                // The ordinal comparison skips the notification when the text is unchanged, so
                // repeated status refreshes do not re-raise TooltipText.
                if (string.Equals(toolTipText, value, StringComparison.Ordinal)) return;
                toolTipText = value;
                OnPropertyChanged(nameof(TooltipText));
            }
        }

        protected override Image GetPingImage()
        {
            if (!IsPinned) return emptyPinImage;
            return Properties.Resources.PinOn;
        }

        protected override void UpdateStatus()
        {
            // Both values are assigned before the notifications are raised, so listeners read the
            // new image and text. Pin is notified as well, so its image is read again on each
            // refresh.
            Status = GetStatusImage();
            TooltipText = GetTooltipText();
            OnPropertyChanged(nameof(Pin));
            OnPropertyChanged(nameof(Status));
        }

        private string GetTooltipText()
        {
            // These checks mirror GetStatusImage in order; reordering one chain without the other
            // makes the tooltip describe a different state than the icon.
            if (NotExist)
                return string.Format(Translator.Translate(LanguageKeys.NotExistInDevice), RawAddress);

            if (DriveValue == null || DriveValue == FormattedValue.NaN)
                return string.Format(Translator.Translate(LanguageKeys.NaN), RawAddress);

            if (IsReadOnly)
                return string.Format(Translator.Translate(LanguageKeys.ReadOnlyVariable), RawAddress);

            if (ProjectItem == null)
                return string.Format(Translator.Translate(LanguageKeys.NotExistInTheProject), RawAddress);

            if (IsValueEqualToProjectValue)
                return string.Format(Translator.Translate(LanguageKeys.Ok), RawAddress);
            // This is reached only with a non-null, non-NaN drive value, but the extra checks
            // still keep every format argument non-null, and a missing ProjectValue becomes empty
            // text.
            return string.Format(Translator.Translate(LanguageKeys.DifferentValue), RawAddress, ProjectValue ?? "", DriveValue == null || DriveValue.Value == null ? "" : DriveValue.Value);
        }

        private Image GetStatusImage()
        {
            if (NotExist)
            {
                return Properties.Resources.FaultActive;
            }

            if (DriveValue == null || DriveValue == FormattedValue.NaN)
            {
                return Properties.Resources.Blocked;
            }

            if (IsReadOnly)
            {
                return Properties.Resources.Watch;
            }

            if (ProjectItem == null)
            {
                return Properties.Resources.NoComparisionArg;
            }

            // A project item whose type is not Default, Integer or FloatingPoint never counts as
            // equal, so it shows Different.
            return IsValueEqualToProjectValue ? Properties.Resources.Equal : Properties.Resources.Different;
        }


        private bool IsValueEqualToProjectValue
        {
            get
            {
                if (DriveValue == null || ProjectItem == null) return false;

                switch (ProjectItem.ValueType)
                {
                    case ConfigurationItemValueType.Default:
                    case ConfigurationItemValueType.Integer:
                        // Integer and default items compare the project value with the formatted
                        // drive value.
                        return ValueUtils.CompareValues(ProjectValue, DriveValue.Value, true);
                    case ConfigurationItemValueType.FloatingPoint:
                        // Floating-point items compare with the raw value's string form instead of
                        // the formatted Value.
                        return ValueUtils.CompareValues(ProjectValue, DriveValue.RawValue.ToString(), true);
                    default:
                        return false;
                }
            }
        }

    }
}
