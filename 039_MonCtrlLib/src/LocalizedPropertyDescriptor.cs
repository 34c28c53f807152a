/*
 * Wraps another property descriptor and passes type information, read-only state and value access
 * straight through to it. Only the caption and help text are replaced, with text fetched from
 * MonitorControl.GetLangString. Both lookups are keyed on the wrapped descriptor's DisplayName,
 * not its Name, and run again on every read. Nothing is cached here, so a change in what
 * GetLangString returns shows up on the next read.
 */
using System;
using System.ComponentModel;

namespace MonCtrlLib
{
    public partial class LocalizedPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Reports the wrapped descriptor's component type, so the wrapper applies to the same
        /// components as the descriptor it wraps.
        /// </summary>
        public override Type ComponentType
        {
            get
            {
                return basePropertyDescriptor.ComponentType;
            }
        }

        /// <summary>
        /// Help text comes only from this lookup; the wrapped descriptor's own Description is never
        /// consulted.
        /// </summary>
        public override string Description
        {
            get
            {
                string key = basePropertyDescriptor.DisplayName;
                // The comparison is ordinal and case-sensitive. "DynamicCalibrationUrl" matches
                // here, but "dynamiccalibrationurl" falls through to the empty string.
                if(key == "DynamicCalibrationUrl")
                    return MonitorControl.GetLangString("LabelPropMonitorId");
                else if (key == "DynamicCalibrationMinutes")
                    return MonitorControl.GetLangString("LabelPropMinMonitorId");
                else
                {
                    // Any display name other than the two exact keys above gets an empty
                    // description rather than null.
                    return "";
                }
            }
        }

        /// <summary>
        /// Maps the wrapped descriptor's display name to a caption string from GetLangString.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                string key = basePropertyDescriptor.DisplayName;
                // A C# string switch matches exact, case-sensitive text, so each key must equal
                // the wrapped DisplayName character for character. For example, "ReadOnly" would
                // not hit the "readonly" case and would be returned unchanged. Several cases share
                // one lookup key, so different properties can show the same caption.
                switch(key)
                {
                    // The mixed-case keys here are separate from the all-lowercase cases below. A
                    // descriptor named "DynamicCalibrationUrl" resolves through this case, not
                    // through "dynamiccalibrationurl".
                    case "DynamicCalibrationUrl":
                        return MonitorControl.GetLangString("LabelDynamicCalibrationUrl");
                    case "DynamicCalibrationMinutes":
                        return MonitorControl.GetLangString("LabelDynamicCalibrationMinutes");
                    case "readonly":
                        return MonitorControl.GetLangString("LabelReadOnly");
                    case "calibrationtype":
                        return MonitorControl.GetLangString("LabelReadOnly");
                    case "calibrationtool":
                        return MonitorControl.GetLangString("LabelCalibrationTool");
                    case "calibrationaccess":
                        return MonitorControl.GetLangString("LabelCalibrationAccess");
                    case "calibrationurl":
                        return MonitorControl.GetLangString("LabelCalibrationUrl");
                    case "displaytechnology":
                        return MonitorControl.GetLangString("LabelDisplayTechnology");
                    case "dynamiccalibrationurl":
                        return MonitorControl.GetLangString("LabelCalibrationType");
                    case "passwordprotect":
                        return MonitorControl.GetLangString("LabelPasswordProtect");
                    case "dynamiccalibrationmethod":
                        return MonitorControl.GetLangString("LabelReadOnly");
                    case "dynamiccalibrationinterval":
                        return MonitorControl.GetLangString("LabelDynamicCalibrationInterval");
                    case "dynamiccalibrationminutes":
                        return MonitorControl.GetLangString("LabelDynamicCalibrationMethod");
                    case "supportcalibrationstorables":
                        return MonitorControl.GetLangString("LabelSupportCalibrationStorables");
                    case "dynamiccalibrationmode":
                        return MonitorControl.GetLangString("LabelDynamicCalibrationMode");
                    case "supportdpms":
                        return MonitorControl.GetLangString("LabelSupportDpms");
                    case "supportdblighting":
                        return MonitorControl.GetLangString("LabelSupportDbLighting");
                    case "supportextprobes":
                        return MonitorControl.GetLangString("LabelReadOnly");
                    case "supportsdr2sdr":
                        return MonitorControl.GetLangString("LabelDisplayTechnology");
                    case "supportresponsetime":
                        return MonitorControl.GetLangString("LabelSupportResponseTime");
                    case "highlighttoswitchovereffort":
                        return MonitorControl.GetLangString("LabelSupportDbLighting");
                    case "logvcpscans":
                        return MonitorControl.GetLangString("LabelReadOnly");
                    case "supportvcpversion":
                        return MonitorControl.GetLangString("LabelSupportVcpVersion");
                    case "reportheartbeat":
                        return MonitorControl.GetLangString("LabelReportHeartbeat");
                    case "fixedfalsevcpcache":
                        return MonitorControl.GetLangString("LabelDisplayTechnology");
                    case "forcewmiread":
                        return MonitorControl.GetLangString("LabelReadOnly");
                    case "displayname":
                        return MonitorControl.GetLangString("LabelDisplayName");
                    case "forcessddc":
                        return MonitorControl.GetLangString("LabelForceSsDdc");
                    case "forcenativedpcb":
                        return MonitorControl.GetLangString("LabelForceNativeDpcb");
                    case "description":
                        return MonitorControl.GetLangString("LabelDescription");
                    case "forceddcci":
                        return MonitorControl.GetLangString("LabelForceDdcci");
                    case "forceddcciv2":
                        return MonitorControl.GetLangString("LabelForceDdcciV2");
                    case "supportsejectedtonormal":
                        return MonitorControl.GetLangString("LabelDisplayTechnology");
                    case "supportsblanktonormal":
                        return MonitorControl.GetLangString("LabelSupportDbLighting");
                    case "changewithoutverification":
                        return MonitorControl.GetLangString("LabelChangedConfidential");
                    case "supportgamma":
                        return MonitorControl.GetLangString("LabelSupportGamma");
                    case "preventverify":
                        return MonitorControl.GetLangString("LabelPreventVerify");
                    case "supportlut":
                        return MonitorControl.GetLangString("LabelSupportLut");
                }

                // Unmatched names fall back to the wrapped descriptor's display name, so a
                // property without a key keeps its original caption.
                return basePropertyDescriptor.DisplayName;
            }
        }

        /// <summary>
        /// Editability is taken unchanged from the wrapped descriptor; relabelling a property never
        /// makes it writable.
        /// </summary>
        public override bool IsReadOnly { get { return basePropertyDescriptor.IsReadOnly; } }

        /// <summary>
        /// Name is passed through unchanged, so anything that finds the property by Name keeps
        /// working even though its caption has changed.
        /// </summary>
        public override string Name
        {
            get
            {
                return basePropertyDescriptor.Name;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return basePropertyDescriptor.PropertyType;
            }
        }

        /// <summary>
        /// Each of the value members below passes the same component object straight to the wrapped
        /// descriptor. Resetting, reading, writing and serialization checks therefore behave
        /// exactly as they would without the wrapper.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return basePropertyDescriptor.CanResetValue(component);
        }

        /// <summary>
        /// The value is read through the wrapped descriptor; only the label shown beside it
        /// differs.
        /// </summary>
        public override object GetValue(object component)
        {
            return basePropertyDescriptor.GetValue(component);
        }

        public override void ResetValue(object component)
        {
            basePropertyDescriptor.ResetValue(component);
        }

        /// <summary>
        /// Writes go straight to the wrapped descriptor, which performs any type checks on value.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            basePropertyDescriptor.SetValue(component, value);
        }

        /// <summary>
        /// The serialization decision is left entirely to the wrapped descriptor, so localized
        /// captions never affect what gets persisted.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return basePropertyDescriptor.ShouldSerializeValue(component);
        }
    }
}
