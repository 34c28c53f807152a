/*
 * Wraps another property descriptor so a property grid shows translated labels and help text. The
 * type, read-only flag, name, value access, reset and serialization checks all pass straight
 * through to the wrapped descriptor. DisplayName and Description instead match the wrapped
 * descriptor's display name against fixed strings and, on a match, return the text from
 * MonitorControl.Translate for the paired key.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
namespace MonCtrlLib;

public partial class LocalizedPropertyDescriptor : PropertyDescriptor
{
	public override Type ComponentType
	{
		get
		{
			return this.PropertyDescriptor.ComponentType;
		}
	}

	public override bool IsReadOnly
	{
		get
		{
			return this.PropertyDescriptor.IsReadOnly;
		}
	}

	public override string Name
	{
		get
		{
			return this.PropertyDescriptor.Name;
		}
	}

	public override Type PropertyType
	{
		get
		{
			return this.PropertyDescriptor.PropertyType;
		}
	}

	public override string Description
	{
		get
		{
			// The match uses the wrapped display name, not Name. Every name other than the two
			// below, including null, gives an empty string, so the wrapped descriptor's own
			// description is never shown.
			string displayName = this.PropertyDescriptor.DisplayName;
			if (displayName == null)
			{
				return "";
			}
			if (displayName == "WindowSizeText")
			{
				return (string)MonitorControl.Translate("XnaConfirm");
			}
			if (displayName == "StatusStyleList")
			{
				return (string)MonitorControl.Translate("SettingsEditorStatusStyle");
			}
			return "";
		}
	}

	public override string DisplayName
	{
		get
		{
			string displayName = this.PropertyDescriptor.DisplayName;
			// Keys need not equal the names. For example, "SkipExactJumpsOnController" is looked
			// up as "CounterLabel", while "BPPText" is looked up under the same string.
			switch (displayName)
			{
				case "SkipExactJumpsOnController":
					return (string)MonitorControl.Translate("CounterLabel");
				case "Full Screen Use One Monitor":
					return (string)MonitorControl.Translate("MENU_OPENFULL1_MONITOR");
				case "Mode":
					return (string)MonitorControl.Translate("ModeVariableLabel");
				case "BPPText":
					return (string)MonitorControl.Translate("BPPText");
				case "FilterName":
					return (string)MonitorControl.Translate("FilterVariableLabel");
				case "Full Screen":
					return (string)MonitorControl.Translate("MENU_FULL_SCREEN");
				case "Display":
					return (string)MonitorControl.Translate("Display");
				case "Low":
					return (string)MonitorControl.Translate("MENU_LOW_PRIORITY");
				case "CaptureWindow":
					return (string)MonitorControl.Translate("MENU_CAPTURE_WINDOW");
				case "Multi Monitor":
					return (string)MonitorControl.Translate("MENU_MULTIMONITOR");
				case "Refresh Rate":
					return (string)MonitorControl.Translate("MENU_REFRESH_RATE");
				case "Status Display":
					return (string)MonitorControl.Translate("MENU_STATUS_DISPLAY");
				case "Stretch":
					return (string)MonitorControl.Translate("StretchVariableLabel");
			}
			// Unmatched names, and null, which goes to no case, return the wrapped display name
			// unchanged.
			return (string)this.PropertyDescriptor.DisplayName;
		}
	}

	public override bool CanResetValue(object component)
	{
		return this.PropertyDescriptor.CanResetValue(component);
	}

	public override object GetValue(object component)
	{
		return this.PropertyDescriptor.GetValue(component);
	}

	public override void ResetValue(object component)
	{
		this.PropertyDescriptor.ResetValue(component);
	}

	public override void SetValue(object component, object value)
	{
		// Writes go through the wrapped descriptor, so any value conversion or change notification
		// it does still applies.
		this.PropertyDescriptor.SetValue(component, value);
	}

	public override bool ShouldSerializeValue(object component)
	{
		return this.PropertyDescriptor.ShouldSerializeValue(component);
	}
}
