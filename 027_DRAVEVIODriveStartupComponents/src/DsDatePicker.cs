/*
 * Wraps a date picker as a wizard field whose value is an ISO 8601 date string or empty. An empty
 * value is shown by clearing the picker's custom format so no text appears, and _valueDirty
 * records whether a date is actually held. SetValue parses text with the configured format,
 * falling back to the config default. The change handler is attached while displayed and detached
 * on hide, and stays muted during SetValue so the component's own writes are not reported as user
 * edits.
 */
using System;
using System.ComponentModel;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Utils.Extensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using Core.Lib.Utils;
using DateTimePicker = DRAVEVIO.DriveStartup.Forms.DateTimePicker;

namespace DRAVEVIO.DriveStartup.Components
{
	/// <summary>
	/// Wizard component that allows users to enter date values using a date picker UI element
	/// </summary>
	[ComponentConfigurator(typeof(DsDatePickerConfigurator))]
	[ReportParentElement("Paragraph")]
	[ReportElement("Line")]
	public class DsDatePicker : DsLabeledComponent<DateTimePicker, DsDatePickerConfig>
	{
		/// <summary>
		/// Set only inside SetValue so the ValueChanged handler ignores changes made by code.
		/// </summary>
		private bool _inInitialization;
		/// <summary>
		/// False means the field is empty, so the getter returns an empty string whatever date the
		/// control holds.
		/// </summary>
		private bool _valueDirty = true;

		/// <inheritdoc/>
		public override bool UseValueInCFRTable => false;

		/// <inheritdoc/>
		public override string Value
		{
			get => GetValue();
			set => SetValue(value);
		}

		/// <inheritdoc/>
		public override void Display()
		{
			base.Display();

			if (InnerControl != null)
			{
				// Removing before adding keeps one subscription when Display runs more than once.
				InnerControl.KeyDown -= DatePicker_KeyDown;
				InnerControl.KeyDown += DatePicker_KeyDown;
				InnerControl.ValueChanged -= DatePicker_ValueChanged;
				InnerControl.ValueChanged += DatePicker_ValueChanged;
			}
		}

		/// <inheritdoc/>
		public override void Hide()
		{
			if (InnerControl != null)
			{
				InnerControl.KeyDown -= DatePicker_KeyDown;
				InnerControl.ValueChanged -= DatePicker_ValueChanged;
			}
			base.Hide();
		}

		/// <summary>
		/// Check if the date value is valid for the UI element
		/// </summary>
		public virtual bool IsDatePickerValidDate(DateTime date)
		{
			if (date.CompareTo(DateTimePicker.MinimumDateTime) < 0)
			{
				m_loggerManager.LogError("Date provided is too early to display in the DateTimePicker. Input date was not of type 'System.DateTime'.", new object[] { DateTimePicker.MinimumDateTime });
				return false;
			}
			if (date.CompareTo(DateTimePicker.MaximumDateTime) > 0)
			{
				m_loggerManager.LogError("Date provided is too late to display in the DateTimePicker. Input date was not of type 'System.DateTime'.", new object[] { DateTimePicker.MaximumDateTime });
				return false;
			}
			return true;
		}

		/// <inheritdoc/>
		public override string ValueMeaningBuilder(string value)
		{
			DateTime date;
			// The date is re-rendered in the configured format; text that does not parse is passed
			// to the base builder unchanged.
			if (StringUtils.TryParseDate(value, Config.DateFormat, out date)) return date.GetFormattedDateString(Config.DateFormat);
			return base.ValueMeaningBuilder(value);
		}

		/// <summary>
		///  Intialize from the configuration provide by ComponentConfig
		/// </summary>
		protected override void InitializeFromConfig()
		{
			base.InitializeFromConfig();

			InnerControl.Enabled = Config.Mode == ControlMode.Write;
			InnerControl.Format = DateTimePickerFormat.Custom;
			InnerControl.CustomFormat = string.Empty;

			// The format was just cleared, so this always starts the field as empty.
			_valueDirty = InnerControl.CustomFormat != string.Empty;

			if (Config.Width != null)
				InnerControl.Width = Config.Width.Value - Control.LabelWidth - 20;
		}

		private void DatePicker_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
			{
				// Goes through SetValue, so a parsable config default is shown instead of a blank.
				// The event is raised by hand because SetValue mutes the handler.
				Value = string.Empty;
				e.Handled = true;
				OnValueChanged(e);
			}
		}

		private void DatePicker_ValueChanged(object sender, EventArgs e)
		{
			if (_inInitialization) return;

			var datePicker = (DateTimePicker)sender;
			if (datePicker == null) return;

			// A user's pick makes the date text visible again; a disabled picker keeps its blank
			// format.
			if (datePicker.Enabled)
				datePicker.CustomFormat = Config.DateFormat;

			_valueDirty = datePicker.CustomFormat != string.Empty;

			OnValueChanged(e);
		}

		private string GetValue()
		{
			if (!_valueDirty) return string.Empty;
			// Before the control exists, the configured value stands in.
			if (!IsControlCreated) return base.GetConfigValue();
			var date = InnerControl.Value;
			return date.Date.GetIso8601DateString();
		}

		private void SetValue(string value)
		{
			DateTime parsedDateTime;

			try
			{
				_valueDirty = false;

				//This propert is set to true in order to avoid to set again the format to the DatetimePicker back.
				//It cause to display the text in another to format.
				_inInitialization = true;

				InnerControl.Format = DateTimePickerFormat.Custom;
				InnerControl.CustomFormat = Config.DateFormat;

				// Empty or unparsable input falls back to the default, and either date must lie
				// inside the picker's range.
				if ((StringUtils.TryParseDate(value, Config.DateFormat, out parsedDateTime)
					|| StringUtils.TryParseDate(Config.DefaultValue, Config.DateFormat, out parsedDateTime))
					&& IsDatePickerValidDate(parsedDateTime))
				{
					_valueDirty = true;
					InnerControl.Value = parsedDateTime;
				}
				else
				{
					InnerControl.ValueChanged -= DatePicker_ValueChanged;
					// The picker cannot hold no date, so it gets the current time with the handler
					// detached, and the blank format marks the field as empty.
					InnerControl.Value = DateTime.Now;
					InnerControl.ValueChanged += DatePicker_ValueChanged;
					InnerControl.CustomFormat = string.Empty;
				}
			}
			finally
			{
				_inInitialization = false;
			}
		}
	}
}
