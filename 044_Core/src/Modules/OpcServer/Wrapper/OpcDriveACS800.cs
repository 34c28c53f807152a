/*
 * Adapts one drive on an OPC server to the shared drive interface by overriding members of its
 * base class. Status flags come from data items the base class holds, and SetItemsToUpdate chooses
 * which of them are refreshed. Identity and device info are read from items of the "Hardware"
 * child group. The fault code and coast stop go straight to server addresses built from Channel
 * and DriveNode. The fault logger and parameter source are built over other named child groups.
 */
namespace Core.Modules.OpcServer.Wrapper
{
    using ActiproSoftware.Windows;
    using Core.Lib.BaseClass;
    using Core.Lib.Interface;
    using Core.Modules.FaultLogger;
    using Core.Modules.ParameterBrowser.ParameterSourceAdapters;
    using Unity;
    using System;
    using System.Windows;

    /// <summary>
    /// Adds model-specific addressing, fixed reference limits and the OPC item names that the base
    /// drive behaviour resolves against.
    /// </summary>
    public class OpcDriveACS800 : OpcDrive, IOpcDrive
    {
        // Addresses and item names of this model's OPC tree: the fault log and parameter groups
        // are named as the fake drive of this model names them; the "Hardware" items as read below.
        private const string DEV_SINGLE = "Dev";
        private const string mIdle_FWVersion = "System Software Version";
        private const string mIdle_AppulCycle = "Appl Cycle";
        private const string FaultGroupName = "FAULTLOG_LATEST";

        private static class GroupNames
        {
            public const string PARAMETERS_GROUP_NAME = "SYSTEM DATA";
        }

        public OpcDriveACS800(IUnityContainer unityContainer, IOpcServer server, string name, Core.UserAuthentication.ILogOnOffPrivilegeResolver logOnOffPrivilegeResolver, ICustomLogger logger)
            : base(unityContainer, server, name, logOnOffPrivilegeResolver, logger)
        {
        }

        public override string ActiveReference => SpeedActual.ToString();

        /// <summary>
        /// Reads the server only while IsFault is true, otherwise returns an empty string; a
        /// non-string or null value also gives an empty string.
        /// </summary>
        public override string FaultCode
        {
            get
            {
                string result = string.Empty;

                if (this.IsFault)
                {
                    string address = string.Format("{0}.{1}.FaultCode", Channel, DriveNode);
                    string faultCode = server.ReadValue(address) as string;

                    if (faultCode != null)
                    {
                        // Cuts the text at the last space and drops the character before it, then
                        // cuts again at the new last space: "AB CD EF" gives "AB CD" minus its
                        // last char, "AB C", then "AB". Text with no space ends up empty, because
                        // Math.Max turns the -1 or -2 index into 0.
                        faultCode = faultCode.Substring(0, Math.Max(0, faultCode.LastIndexOf(' ') - 1));
                        faultCode = faultCode.Substring(0, Math.Max(0, faultCode.LastIndexOf(' ')));

                        result = faultCode;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// A null value counts as no fault, so the flag stays false until the item has been read.
        /// </summary>
        public override bool IsFault => this.FaultDataItem.Value != null && (bool)this.FaultDataItem.Value;

        /// <summary>
        /// Reads the "Run Config" group instead of LocalStatusDataItem; the pattern match makes a
        /// missing or non-bool value read as false.
        /// </summary>
        public override bool IsLocal => ((IOpcGroup)this.OpcGroups.GetChild("Run Config")).GetItem("Local Cmd Required").Value is bool local && local;

        public override bool IsRunning => this.RunningStatusDataItem.Value != null && (bool)this.RunningStatusDataItem.Value;

        public override bool IsWarning => this.WarningDataItem.Value != null && (bool)this.WarningDataItem.Value;

        /// <summary>
        /// Builds a new object on every access from five "Hardware" items, so each read reflects
        /// the current item values; the remaining fields are fixed for this model.
        /// </summary>
        public override DriveProperties Properties
        {
            get
            {
                IOpcGroup opcGroup = (IOpcGroup)this.OpcGroups.GetChild("Hardware");
                DriveProperties driveProperties = new DriveProperties();
                driveProperties.ControlBoardType = opcGroup.GetItem("Adapter Prog ID").Value as string;
                driveProperties.Kind = opcGroup.GetItem("Adapter Type").Value as string;
                driveProperties.Name = opcGroup.GetItem("Device Name").Value as string;
                driveProperties.SystemSoftwareVersion = opcGroup.GetItem("System Software Version").Value as string;
                driveProperties.ProductFamily = opcGroup.GetItem("Device Type Name").Value as string;
                driveProperties.Address = this.GetDriveAddress();
                driveProperties.ManualIdentifier = "Not Supported";
                driveProperties.SourceType = DataSourceType.Drive;
                driveProperties.ChannelAddress = "WAU1060";
                driveProperties.APEngineVersion = 0u;

                return driveProperties;
            }
        }

        /// <summary>
        /// Fixed symmetric range of -9000 to 9000 with no unit.
        /// </summary>
        public override double ReferenceMax => 9000;

        public override double ReferenceMin => -9000;

        public override string ReferenceUnit => string.Empty;

        public override double SpeedActual => Convert.ToDouble(this.ActualReferenceDataItem.Value);

        public override string SpeedActualFormatted => SpeedActual.ToString();

        public static explicit operator OpcGroup(OpcDriveACS800 opcDrive)
        {
            return ToOpcGroup(opcDrive);
        }

        public override void CoastStop()
        {
            string coastStopAddress = string.Format(DEV_SINGLE + ".{0}.{1}.10.12", Channel, DriveNode);
            _ = server.WriteValueOnly(coastStopAddress, true);
        }

        /// <summary>
        /// Each handled code reads one "Hardware" item and wraps its raw value, its string form
        /// (null when the value is not a string) and its display format. A missing item or an
        /// unhandled code returns null.
        /// </summary>
        public override DevInfo GetDeviceInfo(DevInfoCode code)
        {
            object value;
            string valueStr;
            IDataItem dataItem;
            int displayFormat;
            switch (code)
            {
                case DevInfoCode.SW_VERSION_FW:
                    dataItem = (IDataItem)((OpcGroup)OpcGroups.GetChild("Hardware")).GetItem(mIdle_FWVersion);
                    if (dataItem == null)
                    {
                        return null;
                    }
                    value = dataItem.Value;
                    valueStr = value as string;
                    displayFormat = dataItem.DisplayFormat;
                    break;
                // Uses the enum member that directly follows SW_VERSION_FW and reads the
                // "Adapter Type" item for it.
                case DevInfoCode.SW_VERSION_FW + 1:
                    dataItem = (IDataItem)((OpcGroup)OpcGroups.GetChild("Hardware")).GetItem("Adapter Type");
                    if (dataItem == null)
                    {
                        return null;
                    }

                    value = dataItem.Value;
                    valueStr = value as string;
                    displayFormat = dataItem.DisplayFormat;
                    break;
                case DevInfoCode.ResetSoftwareHardware:
                    dataItem = (IDataItem)((OpcGroup)OpcGroups.GetChild("Hardware")).GetItem(mIdle_AppulCycle);
                    if (dataItem == null)
                    {
                        return null;
                    }

                    value = dataItem.Value;
                    valueStr = value as string;
                    displayFormat = dataItem.DisplayFormat;
                    break;
                case DevInfoCode.PRD_DESCRIPTION:

                    dataItem = (IDataItem)((OpcGroup)OpcGroups.GetChild("Hardware")).GetItem("Device Name");
                    if (dataItem == null)
                    {
                        return null;
                    }

                    value = dataItem.Value;
                    valueStr = value as string;
                    displayFormat = dataItem.DisplayFormat;
                    break;
                default:
                    return null;
            }

            return new DevInfo(value, valueStr, displayFormat, code);
        }

        /// <summary>
        /// Returns a new logger on each call, wrapping the FAULTLOG_LATEST group.
        /// </summary>
        public override Core.Lib.BaseClass.FaultLogger GetFaultLogger()
        {
            return new FaultLoggerACS800((IOpcGroup)OpcGroups.GetChild(FaultGroupName));
        }

        /// <summary>
        /// Created once and cached, so the Properties and authentication state passed in are those
        /// read on the first call.
        /// </summary>
        public override IDriveParameterSource GetParameterSource()
        {
            if (driveParameterSource == null)
            {
                driveParameterSource = new OpcParameterSourceAdapterACS800(((IOpcGroup)OpcGroups.GetChild(GroupNames.PARAMETERS_GROUP_NAME)).Children, this.Properties, this.UserAuthenticationState);
            }

            return driveParameterSource;
        }

        public override bool IsUserAuthenticationSupported => false;

        /// <summary>
        /// Forwards to the server with this drive's channel and node and casts the result to
        /// ParameterDTO.
        /// </summary>
        public override ParameterDTO TestParameter(int group, int index)
        {
            return (ParameterDTO)server.TestParameter(Channel, DriveNode, group, index);
        }

        /// <summary>
        /// Registers the fault, warning, running, local and direction items in that order, skipping
        /// any that are null, so a drive without one of them still updates the rest.
        /// </summary>
        protected override void SetItemsToUpdate()
        {
            if (FaultDataItem != null)
            {
                ItemsToUpdate.Add(FaultDataItem);
            }

            if (WarningDataItem != null)
            {
                ItemsToUpdate.Add(WarningDataItem);
            }

            if (RunningStatusDataItem != null)
            {
                ItemsToUpdate.Add(RunningStatusDataItem);
            }

            if (LocalStatusDataItem != null)
            {
                ItemsToUpdate.Add(LocalStatusDataItem);
            }

            if (DirectionDataItem != null)
            {
                ItemsToUpdate.Add(DirectionDataItem);
            }
        }
    }
}
