/*
 * Wraps an existing PropertyDescriptor so that a property grid or other TypeDescriptor consumer
 * shows translated labels and help text, and also declares a four-member arithmetic operator enum.
 * The descriptor replaces only DisplayName and Description. Each looks at the wrapped descriptor's
 * display name and, for known property names, fetches text through MonitorControl.GetLangString.
 * Every other member forwards straight to the wrapped descriptor, so reading, writing, resetting
 * and serializing values behave as for the unwrapped property. The wrapped descriptor must be set
 * before any member is used, since none of these members check it for null.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MonCtrlLib
{
    // 算術演算子
    public enum ArithmeticOprator
    {
        /// <summary>
        /// The members have no explicit values, so they take 0 through 3 in declaration order;
        /// reordering them changes any integer that was stored or cast from them.
        /// </summary>
        ADD,
        SUB,
        MUL,
        DIV
    }
    public partial class LocalizedPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// ComponentType is forwarded so the grid still ties the property to the same owning type.
        /// </summary>
        public override Type ComponentType => _baseDescriptor.ComponentType;
        public override String Description {
            get {
                // The match uses the wrapped descriptor's display name, not its Name; if an
                // attribute has changed that display name, these checks no longer match.
                string name = _baseDescriptor.DisplayName;

                if (name == "DeviceIdSerial") return (string)MonitorControl.GetLangString("Description_DeviceId");
                if (name == "DeviceIdHex") return (string)MonitorControl.GetLangString("Description_DeviceIdHex");
                // Any other property gets an empty description instead of the wrapped one, so help
                // text appears only for the two device-id properties.
                return "";
            }
        }
        public override string DisplayName {
            get {
                // Most cases use the property name itself as the resource key, so localizing
                // another property means adding a case here and a matching key in the language
                // strings.
                switch (_baseDescriptor.DisplayName) {
                    case "BackColor":
                        return (string)MonitorControl.GetLangString("BackColor");

                    case "ControlAddr":
                         return (string)MonitorControl.GetLangString("ControlAddr");

                    case "ConnectAddr":
                            return (string)MonitorControl.GetLangString("ConnectAddr");

                    case "Font":
                        return (string)MonitorControl.GetLangString("Font");

                    case "ForeColor":
                        return (string)MonitorControl.GetLangString("ForeColor");

                    case "Visible":
                        return (string)MonitorControl.GetLangString("Visible");

                    // Cursor is the only case whose key differs from the property name; it looks
                    // up "MouseCursor".
                    case "Cursor":
                        return (string)MonitorControl.GetLangString("MouseCursor");

                    case "CallBack":
                        return (string)MonitorControl.GetLangString("CallBack");

                    case "Contrast":
                        return (string)MonitorControl.GetLangString("Contrast");

                    case "Location":
                        return (string)MonitorControl.GetLangString("Location");

                    case "RefreshInterval":
                        return (string)MonitorControl.GetLangString("RefreshInterval");

                    case "ConnectMethod":
                        return (string)MonitorControl.GetLangString("ConnectMethod");

                    case "Subframe":
                        return (string)MonitorControl.GetLangString("Subframe");

                    case "ScanFrequency":
                        return (string)MonitorControl.GetLangString("ScanFrequency");

                    case "ControlMethod":
                        return (string)MonitorControl.GetLangString("ControlMethod");

                    case "MonitorNo":
                        return (string)MonitorControl.GetLangString("MonitorNo");

                    case "DeviceNo":
                        return (string)MonitorControl.GetLangString("DeviceNo");

                    case "DeviceId":
                        return (string)MonitorControl.GetLangString("DeviceId");

                    case "DisplayNo":
                        return (string)MonitorControl.GetLangString("DisplayNo");

                    case "ScanEnable":
                        return (string)MonitorControl.GetLangString("ScanEnable");

                    case "DebugLog":
                        return (string)MonitorControl.GetLangString("DebugLog");

                    case "ReadDelay":
                        return (string)MonitorControl.GetLangString("ReadDelay");

                    case "Mode":
                        return (string)MonitorControl.GetLangString("Mode");

                    case "Status":
                        return (string)MonitorControl.GetLangString("Status");

                    case "SkipDdcTransaction":
                        return (string)MonitorControl.GetLangString("SkipDdcTransaction");

                    case "SerialNo":
                        return (string)MonitorControl.GetLangString("SerialNo");

                    case "BindingInfo":
                        return (string)MonitorControl.GetLangString("BindingInfo");

                    case "Mute":
                        return (string)MonitorControl.GetLangString("Mute");

                    case "Volume":
                        return (string)MonitorControl.GetLangString("Volume");

                    case "Retry":
                        return (string)MonitorControl.GetLangString("Retry");

                    case "TimeOut":
                        return (string)MonitorControl.GetLangString("TimeOut");

                    case "WmiKey":
                         return (string)MonitorControl.GetLangString("WmiKey");

                    case "SerialPortNo":
                        return (string)MonitorControl.GetLangString("SerialPortNo");

                    case "ScanRange":
                        return (string)MonitorControl.GetLangString("ScanRange");

                    case "FormatPattern":
                        return (string)MonitorControl.GetLangString("FormatPattern");

                    // Properties not listed keep their original, untranslated label.
                    default:
                        return _baseDescriptor.DisplayName;
                }
            }
        }
        public override bool IsReadOnly => _baseDescriptor.IsReadOnly;
        /// <summary>
        /// Name stays the underlying property name, so code that finds or serializes properties by
        /// name is not affected by the localized label.
        /// </summary>
        public override string Name => _baseDescriptor.Name;
        public override Type PropertyType => _baseDescriptor.PropertyType;
        public override bool CanResetValue(object component) => _baseDescriptor.CanResetValue(component);
        /// <summary>
        /// Reading and changing values go through the wrapped descriptor, which keeps its own
        /// validation and change handling.
        /// </summary>
        public override object GetValue(object component) => _baseDescriptor.GetValue(component);
        public override void ResetValue(object component) => _baseDescriptor.ResetValue(component);
        public override void SetValue(object component, object value) => _baseDescriptor.SetValue(component, value);
        public override bool ShouldSerializeValue(object component) => _baseDescriptor.ShouldSerializeValue(component);
    }
}
