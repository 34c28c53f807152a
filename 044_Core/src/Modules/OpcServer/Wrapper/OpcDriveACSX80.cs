using Core.Lib.BaseClass;
using Core.Lib.Converters;
using Core.Lib.Interface;
using Core.Lib.Utils;
using System;
using System.Linq;

namespace Core.Modules.OpcServer.Wrapper
{
    public partial class OpcDriveACSX80 : OpcDrive, IOpcDrive, IDeviceDrive, IBaseDrive, IRadiusAuthenticatedDrive, IAuthenticatedDrive, IDrivePropertiesLazyLoader
    {

        private readonly IDrivePropertiesCreatorACSX80 drivePropertiesFactory;
        private readonly IDataloggerPropertiesConverter dataloggerPropertyConverter;
        private readonly IDriveAdapterContainer driveAdapterContainer;


        private readonly object driveIsConnectedLock = new object();
        private readonly IGroupManager groupMgr;
        private readonly IOpcAccessor serverOpc;

        private bool? isIntransitionLockActive;

        private IDataItem cofdItem;
        private IDataItem lofdItem;
        private IDataItem pofdItem;
        private IDataItem rsofdItem;
        private bool realTimeMotorCalcNotEnabledNotified = false;
        private DataItem enableRealTimeMotorCalcItem;

        private DriveProperties driveRadiusAuthProp;
        private bool? isDriveAdvancedControlModeSupported;
        private IDataItem _punchedWordItem1;
        private IDataItem _punchedWordItem2;
        private IDataItem _punchedWordItem3;
        private string authenticatedHash;
        private IDataItem statusBitFieldItem;


        public override string ActiveReference
        {
            get
            {
                return Convert.ToString(PgmEnabledItem?.Value ?? String.Empty);
            }
        }

        public uint APEngineVersion
        {
            get
            {
                try
                {
                    // The address joins the drive address, the "APEngVer" item name and the
                    // numeric DevInfoCode value; any read or conversion failure is reported as
                    // version 0.
                    var addr = GetDriveAddress() + "APEngVer" + Convert.ToUInt32(DevInfoCode.APEngineVersion).ToString();
                    return Convert.ToUInt32(server.Read(addr));

                }
                catch
                {
                    return 0;
                }
            }
        }

        public string ControlBoardType
        {
            get
            {
                try
                {
                    var addr = GetDriveAddress() + "CBType";

                    var value = server.Read(addr)?.ToString();
                    value = value ?? string.Empty;

                    return value;
                }
                catch
                {
                    return string.Empty;
                }

            }
        }

        public string ControlBoardVersion
        {
            get
            {
                try
                {
                    // A failed lookup or a non-string value falls back to an empty string through
                    // the catch below.
                    var value = GetDeviceInfoOpc(Core.Lib.BaseClass.DevInfoCode.ControlBoardVersion)?.Value;
                    value = value ?? string.Empty;
                    return (string)value;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        public override DateTime DeviceTime
        {
            get
            {

                // Fallback returned when the drive gives no time or a string without the expected
                // date and time separator.
                DateTime driveTime = new DateTime(1999, 12, 31);

                // The drive reports its clock as text such as "2008-11-03 00:00:57.226"; the
                // fields are split by hand rather than parsed with a culture-dependent DateTime
                // parser.
                var opcDeviceTimeAddress = string.Concat(Channel, DriveNode, "DevTime");
                var opcDeviceTimeString = (string)server.Read(opcDeviceTimeAddress);   // returns in format 2008-11-03 00:00:57.226

                if (String.IsNullOrWhiteSpace(opcDeviceTimeString))
                {
                    return driveTime;
                }

                // convert to datetime object   
                if (opcDeviceTimeString.Contains('-'))
                {
                    // parse out date
                    int dateEndingPoint = opcDeviceTimeString.IndexOf(' ');
                    if (dateEndingPoint <= -1)
                    {
                        return driveTime;
                    }

                    string dateString = opcDeviceTimeString.Substring(0, dateEndingPoint);
                    string timeString = opcDeviceTimeString.Substring(dateEndingPoint + 1);

                    // Parse out the Date segments
                    //2008-11-03
                    var dateSegSep = dateString.IndexOf('-');
                    var dateSegSep2 = dateString.IndexOf('-', dateSegSep + 1);
                    if (dateSegSep <= -1)
                    {
                        return driveTime;
                    }

                    // Only the first separator is checked; a string with one '-' or a time with no
                    // ':' or '.' makes Substring or Convert throw here, and the getter does not
                    // catch it.
                    int yearSeg = Convert.ToInt32(dateString.Substring(0, dateSegSep));
                    int monthSeg = Convert.ToInt32(dateString.Substring(dateSegSep + 1, dateSegSep2 - (dateSegSep + 1)));
                    int dayOfMonth = Convert.ToInt32(dateString.Substring(dateSegSep2 + 1));

                    // Parse out the time segments
                    //00:00:57.226
                    var timeSegSepNpt = timeString.IndexOf(':');

                    var tmp2 = timeString.IndexOf(':', timeSegSepNpt + 1);

                    int hourSeg =
                        Convert.ToInt32(timeString.Substring(0, timeSegSepNpt));

                    int minuteSeg =
                        Convert.ToInt32(
                            timeString.Substring(timeSegSepNpt + 1, tmp2 - (timeSegSepNpt + 1)));

                    // Seconds end at the first '.' after the last ':', so the fractional part is
                    // dropped; for "00:00:57.226" this yields 57.
                    int secondSeg = Convert.ToInt32(timeString.Substring(tmp2 + 1, timeString.IndexOf('.', tmp2) - (tmp2 + 1)));

                    var newDriveTime = new DateTime(yearSeg, monthSeg, dayOfMonth, hourSeg, minuteSeg, secondSeg);
                    driveTime = newDriveTime;
                }

                return driveTime;
            }
            set
            {

                string opcDeviceTimeAddress = string.Concat(Channel, DriveNode, "DevTime");

                // The written form differs from the read form: all six fields are joined with ':'
                // and not zero-padded, so 2008-11-03 00:00:57 is written as "2008:11:3:0:0:57".
                server.Write(opcDeviceTimeAddress, string.Format("{0}:{1}:{2}:{3}:{4}:{5}", value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second));

            }
        }

        public override uint DeviceTimeSource
        {
            get
            {
                // Unlike DeviceTime, this address puts '.' between Channel and DriveNode and
                // before the item name.
                var addr = string.Format("{0}.{1}.DevTimeSource", Channel, DriveNode);

                var value = server.Read(addr, OPC_COM_VARENUM.VT_I4);

                // A failed or empty read is reported as source 0 instead of throwing.
                if (value == null)
                {
                    return 0;
                }

                return Convert.ToUInt32(value);
            }
        }

        public override bool Direction
        {
            get
            {
                IDataItem item = null;

                item = ActSpeedItem;

                // With no speed value, or one that cannot be converted, the direction defaults to
                // true; only a negative actual speed gives false.
                if (item?.Value == null)
                {
                    return true;
                }

                try
                {
                    return Convert.ToDouble(item.Value) < 0 ? false : true;
                }
                catch (InvalidCastException)
                {
                    return true;
                }
            }
        }

        public override string DriveModel
        {
            get
            {
                var driveAdapter = DriveAdapter;
                if (driveAdapter == null)
                {
                    return "NA";
                }

                // The type code is read from the drive once and cached in the drive properties, so
                // later calls skip the OPC read, and an unreadable value is cached as "NA" too.
                if (String.IsNullOrWhiteSpace(driveAdapter.DriveProperties.DriveTypeCode)) //Not already set in the Drive Properties.
                {
                    var driveTypeDefOpc = this.driveAdapterContainer.FindItem(driveAdapter.DriveProperties, null,
                                                                              "DataItemInfo.DriveTypeDefOpc");
                    string deviceInfoOpcAddr;
                    // When the adapter defines no item name for the type code, the default
                    // "DrvTypeCode" item is used.
                    if (String.IsNullOrWhiteSpace(driveTypeDefOpc))
                    {
                        deviceInfoOpcAddr = String.Format("{0}.{1}.DrvTypeCode", Channel, DriveNode);
                    }
                    else
                    {
                        deviceInfoOpcAddr = String.Format("{0}.{1}.", Channel, DriveNode) + driveTypeDefOpc;
                    }

                    string value = (string)server.Read(deviceInfoOpcAddr, OPC_COM_VARENUM.VT_BSTR);
                    if (String.IsNullOrWhiteSpace(value))
                    {
                        value = "NA";
                    }

                    //set to drive prop.    
                    driveAdapter.DriveProperties.DriveTypeCode = value;
                }

                return driveAdapter.DriveProperties.DriveTypeCode;
            }
        }

        /// <summary>
        ///     Return the Code as a string
        /// </summary>
        public override string FaultCode
        {
            get
            {
                IDataItem item;

                // No fault code can be reported until the drive properties have been loaded.
                if (!this.LazyDrivePropertiesLoadHelper())
                {
                    return string.Empty;
                }

                item = null;

                // The active fault item takes priority over the last fault item; if neither flag
                // is set the result is empty.
                if (UseActiveFaultItem)
                {
                    item = GetActiveFaultItem();
                }
                else if (UseLastFaultItem)
                {
                    item = GetLastFaultItem();
                }

                if (item == null)
                {
                    return string.Empty;
                }

                var code = string.Empty;

                // The item is read directly from the server rather than through its cached value,
                // and the cache is refreshed only when the value changed.
                object val = server.Read(item.OpcAddress, item.OpcDataType);

                if (!item.IsValueEqual(val))
                {
                    item.Value = val;
                }

                var arr = val as string[];
                // The server returns the fault as a string array; anything else, or an empty
                // array, yields an empty code.
                if (arr == null || arr.Length < 1)
                {
                    return code;
                }

                code = FormatFaultCode(arr);
                return code;
            }
        }

        public override bool IsConnected
        {
            get
            {
                return DriveConnected;
            }
        }

        public override bool IsFault
        {
            get
            {
                var status = new ACSX80StatusBitField();

                // Every status flag below assumes statusBitFieldItem has been created and that its
                // value, when present, is boxed as uint; a null value reads as false.
                if (statusBitFieldItem.Value != null)
                {
                    status.DataHex = (uint)statusBitFieldItem.Value;

                    return status.IsFault;
                }

                return false;
            }
        }

        public override bool IsLocal
        {
            get
            {
                var status = new ACSX80StatusBitField();

                if (statusBitFieldItem.Value != null)
                {
                    status.DataHex = (uint)statusBitFieldItem.Value;
                    return status.IsLocal;
                }

                return false;
            }
        }

        public override bool IsLocalRequestDisabled
        {
            get
            {
                bool disabled = false;

                // Advanced control mode support is checked only on first use and then remembered.
                if (!isDriveAdvancedControlModeSupported.HasValue)
                {
                    CheckAdvancedControlModeSupport();
                }

                // Drives without advanced control mode never report local requests as disabled.
                if (isDriveAdvancedControlModeSupported == false)
                {
                    return false;
                }

                ACSX80StatusBitField status = new ACSX80StatusBitField();

                if (statusBitFieldItem.Value == null)
                {
                    return false;
                }

                status.DataHex = (uint)statusBitFieldItem.Value;

                if (status.IsLocalControlLocked)
                {
                    disabled = true;
                }

                return disabled;
            }
        }

        public override bool? IsParameterSystemLocked
        {
            get
            {
                // A null lock state triggers one refresh; if it is still unknown afterwards, the
                // getter reports the parameter system as unlocked.
                if (isIntransitionLockActive == null)
                {
                    UpdateParameterSysLockedStatus();
                    if (isIntransitionLockActive == null)
                    {
                        return false;
                    }
                }

                return isIntransitionLockActive;
            }
            // Setting the value replaces the cached lock state, so the drive is not asked again
            // while a value is held.
            set
            {
                isIntransitionLockActive = value;
            }
        }

        public override bool IsReferenceEnabled
        {
            get
            {
                var status = new ACSX80StatusBitField();

                if (statusBitFieldItem.Value != null)
                {
                    status.DataHex = (uint)statusBitFieldItem.Value;
                    return status.IsEnabled;
                }

                return false;
            }
        }

        public override bool IsRunning
        {
            get
            {
                var status = new ACSX80StatusBitField();

                if (statusBitFieldItem.Value != null)
                {
                    status.DataHex = (uint)statusBitFieldItem.Value;
                    return status.IsDriveRunning;
                }

                return false;
            }
        }
    }
}
