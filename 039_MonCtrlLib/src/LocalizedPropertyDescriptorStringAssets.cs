/*
 * Wraps an existing property descriptor so that monitor-control properties show localized display
 * names and, for two names, localized descriptions. Every value, type and reset member forwards
 * unchanged to the wrapped descriptor. Only DisplayName and Description are replaced, and both
 * look up strings through MonitorControl.GetLangString. Both choose their text by the wrapped
 * descriptor's DisplayName, so the wrapped descriptor must already exist and carry that name when
 * either property is read.
 */
namespace MonCtrlLib
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;
    using System.Drawing.Imaging;
    using System.ComponentModel;
    /// <summary>
    /// A pass-through descriptor: reading, writing, resetting and serializing a property behave
    /// exactly as they do for the descriptor it wraps; only the text shown for the property
    /// changes.
    /// </summary>
    public class LocalizedPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// The descriptor all members delegate to; it is set once in the constructor and never
        /// replaced.
        /// </summary>
        private readonly PropertyDescriptor basePropertyDescriptor;

        /// <summary>
        /// The base constructor takes the wrapped descriptor's name and attributes, and the field
        /// keeps the descriptor itself so calls can be forwarded to it.
        /// </summary>
        public LocalizedPropertyDescriptor(PropertyDescriptor basePropertyDescriptor)
            : base(basePropertyDescriptor)
        {
            this.basePropertyDescriptor = basePropertyDescriptor;
        }

        public override Type ComponentType
        {
            // Forwarded so the wrapper accepts the same component instances as the wrapped
            // descriptor.
            get { return basePropertyDescriptor.ComponentType; }
        }

        public override string DisplayName
        {
            get
            {
                // The lookup key is the wrapped descriptor's display name, not its Name, so the
                // key matches whatever name that descriptor already presents.
                string s = basePropertyDescriptor.DisplayName;
                // Each case passes its own name to GetLangString, so a property whose display name
                // is "Contrast" shows GetLangString("Contrast"); a name with no case here gets no
                // lookup at all.
                switch (s)
                {
                    case "Brightness":
                        return MonitorControl.GetLangString("Brightness");

                    case "PanelBrightness":
                        return MonitorControl.GetLangString("PanelBrightness");

                    case "Contrast":
                        return MonitorControl.GetLangString("Contrast");

                    case "BacklightControl":
                        return MonitorControl.GetLangString("BacklightControl");

                    case "ColorTemperature":
                        return MonitorControl.GetLangString("ColorTemperature");

                    case "RedGain":
                        return MonitorControl.GetLangString("RedGain");

                    case "GreenGain":
                        return MonitorControl.GetLangString("GreenGain");

                    case "BlueGain":
                        return MonitorControl.GetLangString("BlueGain");

                    case "AutoColorSetup":
                        return MonitorControl.GetLangString("AutoColorSetup");

                    case "InputSource":
                        return MonitorControl.GetLangString("InputSource");

                    case "InputSource2":
                        return MonitorControl.GetLangString("InputSource2");

                    case "PIP":
                        return MonitorControl.GetLangString("PIP");

                    case "PIPSubSrc":
                        return MonitorControl.GetLangString("PIPSubSrc");

                    case "PIPSize":
                        return MonitorControl.GetLangString("PIPSize");

                    case "PIPPosition":
                        return MonitorControl.GetLangString("PIPPosition");

                    case "PowerControl":
                        return MonitorControl.GetLangString("PowerControl");

                    case "ColorPreset":
                        return MonitorControl.GetLangString("ColorPreset");

                    case "VolumeMute":
                        return MonitorControl.GetLangString("VolumeMute");

                    case "OSDLanguage":
                        return MonitorControl.GetLangString("OSDLanguage");

                    case "DisplayMode":
                        return MonitorControl.GetLangString("DisplayMode");

                    case "InputLag":
                        return MonitorControl.GetLangString("InputLag");

                    // Case labels must match the incoming display name character for character, so
                    // this key and the one passed to GetLangString stay spelled exactly as the
                    // property name is.
                    case "ResponceTime":
                        return MonitorControl.GetLangString("ResponceTime");

                    case "Vcom":
                        return MonitorControl.GetLangString("Vcom");

                    case "Sharpness":
                        return MonitorControl.GetLangString("Sharpness");

                    case "Clock":
                        return MonitorControl.GetLangString("Clock");

                    case "Clock_Phase":
                        return MonitorControl.GetLangString("Clock_Phase");

                    // As with the other cases, the label and the GetLangString key must both match
                    // the incoming name exactly or the name falls through unchanged.
                    case "HorizzontalPosition":
                        return MonitorControl.GetLangString("HorizzontalPosition");

                    case "VerticalPosition":
                        return MonitorControl.GetLangString("VerticalPosition");

                    case "ColorTemp_Increment":
                        return MonitorControl.GetLangString("ColorTemp_Increment");

                    case "RedBlackLevel":
                        return MonitorControl.GetLangString("RedBlackLevel");

                    case "GreenBlackLevel":
                        return MonitorControl.GetLangString("GreenBlackLevel");

                    case "BlueBlackLevel":
                        return MonitorControl.GetLangString("BlueBlackLevel");

                    case "PowerControl2":
                        return MonitorControl.GetLangString("PowerControl2");

                    case "AutoPowerOff":
                        return MonitorControl.GetLangString("AutoPowerOff");

                    case "ColorPreset2":
                        return MonitorControl.GetLangString("ColorPreset2");

                    case "DisplayAspectRatio":
                        return MonitorControl.GetLangString("DisplayAspectRatio");

                    case "OSDButtonControl":
                        return MonitorControl.GetLangString("OSDButtonControl");

                    case "VCPVersion":
                        return MonitorControl.GetLangString("VCPVersion");

                    case "AutoSetup":
                        return MonitorControl.GetLangString("AutoSetup");

                    case "Hue":
                        return MonitorControl.GetLangString("Hue");

                    case "Saturation":
                        return MonitorControl.GetLangString("Saturation");

                    case "ColorSaturation":
                        return MonitorControl.GetLangString("ColorSaturation");

                    case "TVChannelUpDown":
                        return MonitorControl.GetLangString("TVChannelUpDown");

                    case "RedVideoGain":
                        return MonitorControl.GetLangString("RedVideoGain");

                    case "GreenVideoGain":
                        return MonitorControl.GetLangString("GreenVideoGain");

                    case "BlueVideoGain":
                        return MonitorControl.GetLangString("BlueVideoGain");

                    case "AmbientLightSensor":
                        return MonitorControl.GetLangString("AmbientLightSensor");

                    case "AmbientLightSensorLevel":
                        return MonitorControl.GetLangString("AmbientLightSensorLevel");

                    // The only case whose string key differs from the display name:
                    // "AutoSetupColor" is looked up under "AutoSetupColorOffset".
                    case "AutoSetupColor":
                        return MonitorControl.GetLangString("AutoSetupColorOffset");
                }
                // Names outside the list are shown as they are, for example a display name "Foo"
                // stays "Foo".
                return s;
            }
        }

        public override string Description
        {
            get
            {
                // The description is chosen by the display name, not by the wrapped descriptor's
                // own Description.
                string s = basePropertyDescriptor.DisplayName;
                // An empty display name skips both comparisons and ends at the empty-string
                // return.
                if (s != "")
                {
                    //Description
                    if (s == "Description")
                    {
                        return MonitorControl.GetLangString("Description");
                    }
                    else
                    {
                        //Name
                        if (s == "Name")
                        {
                            return MonitorControl.GetLangString("Name");
                        }
                    }
                }
                // Every other property gets an empty description, replacing whatever text the
                // wrapped descriptor had.
                return "";	// default
            }
        }

        public override bool IsReadOnly
        {
            // Read-only state is taken from the wrapped descriptor, so SetValue is only offered
            // where the wrapped descriptor allows it.
            get { return basePropertyDescriptor.IsReadOnly; }
        }

        public override string Name
        {
            // Name stays the unlocalized one, so code that finds properties by name keeps working
            // while DisplayName shows translated text.
            get { return basePropertyDescriptor.Name; }
        }

        public override Type PropertyType
        {
            get { return basePropertyDescriptor.PropertyType; }
        }

        public override bool CanResetValue(object component)
        {
            // Reset support, reset and serialization checks all act on the same component through
            // the wrapped descriptor, so default-value rules are unchanged.
            return basePropertyDescriptor.CanResetValue(component);
        }

        public override object GetValue(object component)
        {
            // Values are read and written through the wrapped descriptor with no conversion, so
            // the wrapper never changes what is stored on the component.
            return basePropertyDescriptor.GetValue(component);
        }

        public override void ResetValue(object component)
        {
            basePropertyDescriptor.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            // Any exception raised by the wrapped descriptor's setter reaches the caller
            // unchanged.
            basePropertyDescriptor.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Serialization decisions are left entirely to the wrapped descriptor.
            return basePropertyDescriptor.ShouldSerializeValue(component);
        }
    }
}
