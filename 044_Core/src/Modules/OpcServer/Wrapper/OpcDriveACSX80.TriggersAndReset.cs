/*
 * Reads what one trigger of a drive supports and how it is set up, by building OPC item paths from
 * TriggerBasePath, Channel, DriveNode and the trigger ID, reading them through server.ReadValues
 * and turning the raw values into TriggerProperties or TriggerSettings. Both read methods fill the
 * caller's object in place and return 1 on success or -1 on failure, so a failed call can leave
 * that object partly filled. Reboot writes to a reboot item when the connection option is Connect,
 * and ResetDriveProperties clears two cached fields.
 */
using System;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.UserControls.Dialogs;

namespace Core.Modules.OpcServer.Wrapper
{
    public partial class OpcDriveACSX80 : OpcDrive
    {
        public int ReadTriggerProperties(ushort triggerID, ref TriggerProperties props)
        {
            // With Channel 1 and DriveNode 2 this yields "{TriggerBasePath}_1_2"; every item below
            // appends ".{triggerID}.<OID>".
            var t1ItemDefItemString = $"{OpcConstants.TriggerBasePath}_{Channel}_{DriveNode}";
            var t1_SupportedDatalogger = t1ItemDefItemString + $".{triggerID}.DLTYP";
            var t1_SupportedTimeLevels = t1ItemDefItemString + $".{triggerID}.DTYPE";
            // Paired by index with triggerTypes: the OID at position i decides whether
            // triggerTypes[i] is added. Both arrays hold 19 entries, so an entry added to one
            // needs a matching entry at the same index in the other.
            var triggerTypeOIDs = new[]
            {
                "OID0", "OID1", "OID2",
                "OID3", "OID4", "OID5",
                "OID6", "OID7", "OID8",
                "OID9",
                OpcConstants.TriggerDeviceFaultOID,
                OpcConstants.TriggerForceFaultOID,
                OpcConstants.TriggerCalibrationStatusOID,
                "ACS800.p2630_4141803464",
                "ACS800.p761_444330822",
                OpcConstants.TriggerWorkingOptionsBypassOID,
                OpcConstants.TriggerWorkingOptionsActiveVoltageControlOID,
                OpcConstants.TriggerWorkingOptionsTemperatureControlOID,
                OpcConstants.TriggerOverrideSupervisoryStatusOID
            };
            // Several types repeat, so props.TriggerTypes can get the same type more than once
            // when more than one matching OID is supported.
            var triggerTypes = new[]
            {
                TriggerType.AboveLevel,
                TriggerType.Fault,
                TriggerType.Event,
                TriggerType.Limit,
                TriggerType.Fault,
                TriggerType.Limit,
                TriggerType.Event,
                TriggerType.External_2,
                TriggerType.Event,
                TriggerType.External_1,
                TriggerType.Fault,
                TriggerType.UserFired,
                TriggerType.Fault,
                TriggerType.Fault,
                TriggerType.Warning,
                TriggerType.UserFired,
                TriggerType.Limit,
                TriggerType.Fault,
                TriggerType.Event
            };

            try
            {
                //Datalogger
                var values1 = (object[])server.ReadValues(new[] { t1_SupportedDatalogger }, false);
                if (values1 == null)
                {
                    return -1;
                }

                // Each returned value is read as a single datalogger code.
                foreach (var v1 in values1)
                {
                    // A null value returns -1, but any datalogger types already added stay in
                    // props.
                    if (v1 == null)
                    {
                        return -1;
                    }

                    // Unboxing cast: a value boxed as any type other than uint throws
                    // InvalidCastException, which the catch below turns into -1.
                    var tlev = (uint)v1;
                    // Codes are matched whole, not as combined flags: a value of 3 matches no case
                    // and adds nothing.
                    switch (tlev)
                    {
                        case 8://0x0008:
                            props.DataloggerTypes.Add(DataloggerType.SmallDataLogger);
                            break;
                        case 1://0x0001:
                            props.DataloggerTypes.Add(DataloggerType.MonitorLogger);
                            break;
                        case 4://0x0004:
                            props.DataloggerTypes.Add(DataloggerType.Psl2Logger);
                            break;
                        case 16://0x00010:
                            props.DataloggerTypes.Add(DataloggerType.FactoryLogger);
                            break;
                        case 2://0x0002:
                            props.DataloggerTypes.Add(DataloggerType.DataLogger);
                            break;
                    }
                }

                var values = (object[])server.ReadValues(new[] { t1_SupportedTimeLevels }, false);
                // The first element is expected to be an int[] of time levels.
                var timeLevels = values[0] as int[];
                foreach (var time in timeLevels)
                {
                    // Unchecked int-to-uint conversion: -1 would become 4294967295.
                    props.TimeLevels.Add((uint)time);
                }

                // One server read per OID, so this loop makes 19 separate reads.
                for (var i = 0; i < triggerTypeOIDs.Length; i++)
                {
                    var itemDefItemString = t1ItemDefItemString + $".{triggerID}." + triggerTypeOIDs[i];
                    var supported = (object[])server.ReadValues(new[] { itemDefItemString }, false);
                    if (supported == null)
                    {
                        return -1;
                    }

                    // Unboxes the first element as bool; a value of any other type throws and ends
                    // the method with -1.
                    if ((bool)supported[0])
                    {
                        props.TriggerTypes.Add(triggerTypes[i]);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged with their full text and give the same -1 as a null read.
                Logger.Error(string.Concat("[ReadTrigger Properties] ", e));
                return -1;
            }

            return 1;
        }

        public int ReadTriggerSettings(ushort triggerID, ref TriggerSettings settings)
        {
            // The order of these items fixes the triggerInfo indices used below, from 0 (EDS delay
            // time) to 8 (supervised status).
            var values = new[]
            {
                $"{OpcConstants.TriggerBasePath}_{Channel}_{DriveNode}.{triggerID}.{OpcConstants.TriggerEdsDelayTimeOID}",
                $"{OpcConstants.TriggerBasePath}_{Channel}_{DriveNode}.{triggerID}.{OpcConstants.TriggerClearStabilityTimeOID}",
                $"{OpcConstants.TriggerBasePath}_{Channel}_{DriveNode}.{triggerID}.{OpcConstants.TriggerDelayOID}.0",
                $"{OpcConstants.TriggerBasePath}_{Channel}_{DriveNode}.{triggerID}.{OpcConstants.TriggerStabilityTimeOID}.0",
                $"{OpcConstants.TriggerBasePath}_{Channel}_{DriveNode}.{triggerID}.{OpcConstants.TriggerMonitoredParameterOID}.0",
                $"{OpcConstants.TriggerBasePath}_{Channel}_{DriveNode}.{triggerID}.{OpcConstants.TriggerProtectionBypassOID}",
                $"{OpcConstants.TriggerBasePath}_{Channel}_{DriveNode}.{triggerID}.{OpcConstants.TriggerProtectionActiveVoltageControlOID}",
                $"{OpcConstants.TriggerBasePath}_{Channel}_{DriveNode}.{triggerID}.{OpcConstants.TriggerProtectionTemperatureControlOID}",
                $"{OpcConstants.TriggerBasePath}_{Channel}_{DriveNode}.{triggerID}.{OpcConstants.TriggerSuperivisedStatusOID}",
            };

            object[] triggerInfo;
            // The read sits outside the try, so an exception from ReadValues or from the cast
            // reaches the caller instead of returning -1.
            triggerInfo = (object[])server.ReadValues(values, false);
            try
            {
                // Convert.ToInt32 turns a null value into 0.
                settings.EventDelay = Convert.ToInt32(triggerInfo[0]);
                settings.ClearStabilityTime = Convert.ToInt32(triggerInfo[1]);
                // A null or empty value gives 0. A non-numeric string raises FormatException, not
                // InvalidCastException, so the outer catch handles it and the method returns -1.
                if (string.IsNullOrEmpty(triggerInfo[2]?.ToString()))
                {
                    settings.TriggerDelay = 0;
                }
                else
                {
                    try
                    {
                        settings.TriggerDelay = Convert.ToDouble(triggerInfo[2]);
                    }
                    catch (InvalidCastException)
                    {
                        settings.TriggerDelay = 0;
                    }
                }
                // Same rules as the trigger delay above.
                if (string.IsNullOrEmpty(triggerInfo[3]?.ToString()))
                {
                    settings.TriggerThresholdStabilityTime = 0;
                }
                else
                {
                    try
                    {
                        settings.TriggerThresholdStabilityTime = Convert.ToDouble(triggerInfo[3]);
                    }
                    catch (InvalidCastException)
                    {
                        settings.TriggerThresholdStabilityTime = 0;
                    }
                }

                // Example: "<base>.3.7" gives group 3 and subGroup 7, so Variable = 3 * 0x100 + 7
                // = 775. A value that is not a string, or has the wrong prefix, leaves Variable
                // and VariableType unchanged.
                if (triggerInfo[4] is string)
                {
                    var monitoredParameter = (string)triggerInfo[4];
                    var monitoredParameterOIDs = monitoredParameter.Split('.');
                    if (monitoredParameterOIDs.Length >= 3 && monitoredParameterOIDs[0] == OpcConstants.TriggerMonitoredParameterBaseOID)
                    {
                        // Non-numeric parts throw FormatException, which gives -1.
                        var group = Convert.ToUInt32(monitoredParameterOIDs[1]);
                        var subGroup = Convert.ToUInt32(monitoredParameterOIDs[2]);
                        settings.VariableType = 1;
                        settings.Variable = group * 0x100 + subGroup;
                    }
                }

                // Checked in order: bypass, then active voltage control, then temperature control.
                // When all three are false, ProtectionActivated keeps its earlier value.
                if ((bool)triggerInfo[5])
                {
                    settings.ProtectionActivated = ProtectionActivationState.BYPASS;
                }
                else if ((bool)triggerInfo[6])
                {
                    settings.ProtectionActivated = ProtectionActivationState.ACTIVE_VOLTAGE_CONTROL;
                }
                else if ((bool)triggerInfo[7])
                {
                    settings.ProtectionActivated = ProtectionActivationState.TEMPERATURE_CONTROL;
                }

                // Needs a boxed uint; the number is then cast directly to TriggerType without a
                // range check.
                settings.Type = (TriggerType)((uint)triggerInfo[8]);
            }
            catch (Exception e)
            {
                Logger.Error(string.Format("ReadTriggerSettings() - Error while reading Trigger Settings: {0}", e));
                return -1;
            }

            return 1;
        }

        public override bool Reboot()
        {
            // In any other connection mode this reports success without contacting the server.
            if (Core.Utils.InstanceContainer.ConnectionOptions != ConnectionEnum.Connect)
            {
                return true;
            }

            try
            {
                var rebootAddress = OpcAddress.CreateString(Channel, DriveNode, OpcConstants.RebootOID);
                var parameterValue = 1;

                // Returns true when WriteValueOnly returns 0; any other result gives false.
                return server.WriteValueOnly(rebootAddress, parameterValue) == 0;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Adds nothing of its own; the base implementation does the reset.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
        }


        public override void ResetDriveProperties()
        {
            // After this call both cached fields are null until something assigns them again.
            driveRadiusAuthProp = null;
            Q5RMDHOR3Wo = null;
        }
    }
}
