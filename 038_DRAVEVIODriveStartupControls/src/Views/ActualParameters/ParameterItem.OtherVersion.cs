using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using DRAVEVIO.DriveStartup.Controls.Properties;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.Model.Configuration;
using DRAVEVIO.WizardEngine.Api.Configuration;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;

namespace DRAVEVIO.DriveStartup.Controls.Views.ActualParameters
{
	/// <summary>
	/// Defines a drive parameter item.
	/// </summary>
	public partial class ParameterItem : BaseParameterItem
	{
		/// <summary>
		/// A 1x1 blank image is used instead of null so the grid cell always has an image to draw.
		/// It is static and shared by all items.
		/// </summary>
		private static readonly Image PingEmptyImage = new Bitmap(1, 1);

		private string _tooltipText;

		#region Constructor

		/// <summary>
		///     Creates an instance of <see cref="ParameterItem" /> from a <see cref="IParameter" />.
		/// </summary>
		/// <param name="parameter">A <see cref="IParameter" /> instance.</param>
		/// <param name="loggerManager">The logger manager service.</param>
		public ParameterItem(IParameter parameter, IDSLoggerManager loggerManager)
			: this(parameter, false, loggerManager) { }

		#endregion

		#region Public Properties

		/// <summary>
		///     Gets the parameter tooltip text.
		/// </summary>
		[Browsable(false)]
		public virtual string TooltipText
		{
			get => _tooltipText;

			private set
			{
				// Returning early avoids raising PropertyChanged when the text has not changed.
				if (_tooltipText == value) return;
				_tooltipText = value;
				OnPropertyChanged(nameof(TooltipText));
			}
		}

		#endregion

		#region Protected Methods

		/// <inheritdoc />
		protected override Image GetPingImage()
		{
			return IsPinned ? Resources.PinOn : PingEmptyImage;
		}

		/// <inheritdoc />
		protected override void UpdateStatus()
		{
			// Status and tooltip text
			Status = GetStatus();
			TooltipText = GetTooltip();

			OnPropertyChanged(nameof(DriveValue));
			OnPropertyChanged(nameof(ProjectValue));
		}

		#endregion

		#region Private Methods

		/// <summary>
		///     Gets the tooltip text to display for this item.
		/// </summary>
		/// <returns>A <see cref="string" /> instance.</returns>
		private string GetTooltip()
		{
			// The checks run in the same order as in GetStatus, so the tooltip always matches the
			// icon. Moving one check in only one of the two methods would make them disagree.
			if (NotExist) return string.Format(Translator.Translate(ToolTipStrings.ParameterAddressTooltipLabel), RawAddress);

			if (DriveValue == null)
				return string.Format(Translator.Translate(ToolTipStrings.ParameterValueTooltipLabel), RawAddress);

			// NaN means the value could not be read, so it gets the same tooltip as a null value.
			// It is not compared with the project value.
			if (DriveValue == FormattedValue.NaN)
				return string.Format(Translator.Translate(ToolTipStrings.ParameterValueTooltipLabel), RawAddress);

			if (IsReadOnly)
				return string.Format(Translator.Translate(ToolTipStrings.ReadOnlyParameterTooltipLabel), RawAddress);

			if (ProjectItem == null)
				return string.Format(Translator.Translate(ToolTipStrings.NoProjectValueTooltipLabel), RawAddress);

			if (AreValuesEqual())
				return string.Format(Translator.Translate(ToolTipStrings.EqualValuesTooltipLabel), RawAddress);

			// Null values are replaced with empty strings, so the format call never prints a null
			// value.
			return string.Format(Translator.Translate(ToolTipStrings.ParameterValuesTooltipLabel), RawAddress,
				ProjectValue ?? "",
				DriveValue?.Value ?? "");
		}

		/// <summary>
		///     Gets the <see cref="Image" /> to display for the current status.
		/// </summary>
		/// <returns>A <see cref="Image" /> instance.</returns>
		private Image GetStatus()
		{
			if (NotExist) return Resources.FaultActive;

			if (DriveValue == null || DriveValue == FormattedValue.NaN) return Resources.Blocked;

			if (IsReadOnly) return Resources.Watch;

			if (ProjectItem == null) return Resources.NoComparisionArg;

			return !AreValuesEqual() ? Resources.Different : Resources.Equal;
		}

		/// <summary>
		///     Determines whether the drive and project values are equal.
		/// </summary>
		/// <returns><c>true</c> if the values are equal; otherwise, <c>false</c>.</returns>
		private bool AreValuesEqual()
		{
			// Null is checked again here because this method is also reached from GetTooltip. A
			// missing drive value counts as not equal, so the row shows as different and never as
			// equal.
			if (DriveValue == null) return false;

			var valueType = ProjectItem.ValueType;

			// Text and number items are compared through the formatted display value. Enumeration
			// items are compared through the raw value instead, because the project stores the raw
			// code and not the translated label. Any other value type is never reported as equal.
			if (valueType == ConfigurationItemValueType.Text || valueType == ConfigurationItemValueType.Number)
				return ValueUtils.CompareValues(ProjectValue, DriveValue.Value, true);

			if (valueType == ConfigurationItemValueType.Enumeration)
				return ValueUtils.CompareValues(ProjectValue, DriveValue.RawValue.ToString(), true);

			return false;
		}

		#endregion
	}
}
