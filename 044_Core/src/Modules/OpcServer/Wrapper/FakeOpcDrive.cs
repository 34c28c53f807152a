/*
 * Models a drive entirely through OPC data items held in its own group tree. The status properties
 * cast the current item values to bool, and Start, Stop and Reset set the matching command items
 * to true. SetLocalControl writes the LOCALSTATUS item and then pushes the same value through the
 * server, which must be a FakeOpcServerFromFile. Device info, the fault logger and the parameter
 * source are built from the named child groups Info, FAULTLOG_LATEST and SYSTEM DATA, so those
 * groups must exist in the loaded tree.
 */
using Core.Lib.Interface;
using Core.Modules.FaultLogger;
using Core.Modules.ParameterBrowser.ParameterSourceAdapters;
using Core.UserAuthentication;
using Unity;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Core.Lib.BaseClass;
using Core.Lib.Utils;

namespace Core.Modules.OpcServer.Wrapper
{
    public class FakeOpcDrive : OpcDrive
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FakeOpcDrive(IUnityContainer unityContainer, IOpcServer server, string name,
            ILogOnOffPrivilegeResolver logOnOffPrivilegeResolver, ICustomLogger logger) :
            base(unityContainer,server, name, logOnOffPrivilegeResolver,logger)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FakeOpcDrive()
        {

        }

        /// <summary>
        /// The status getters unbox without checks, so a null item or a non-bool value throws,
        /// unlike the command methods, which log a missing item first.
        /// </summary>
        public override bool IsFault
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool) FaultDataItem.Value; }
        }

        public override bool IsLocal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool) LocalStatusDataItem.Value; }
        }

        public override bool IsRunning
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool) RunningStatusDataItem.Value; }
        }

        public override bool IsWarning
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool) WarningDataItem.Value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static explicit operator OpcGroup(FakeOpcDrive opcDrive)
        {
            // Lets callers write (OpcGroup)drive; the inherited ToOpcGroup does the conversion.
            return ToOpcGroup(opcDrive);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DevInfo GetDeviceInfo(DevInfoCode code)
        {
            string nameString = null;

            // The demo drive answers its serial number from its Info group.
            if (code == DevInfoCode.SERIAL)
            {
                // The null-conditional covers only a missing Serial Number item; a value that is
                // not a string also leaves nameString null, and a DevInfo with null text is still
                // returned.
                nameString = OpcGroups.GetChild("Info").GetItem("Serial Number")?.Value as string;
                return new DevInfo(nameString, nameString, 0, DevInfoCode.SERIAL);
            }

            // The drive-type name is overridden only in development mode; every other case goes
            // to the base implementation.
            if (Core.Lib.Utils.Helpers.IsDevelopmentMode)
            {
                if (code == DevInfoCode.PRD_TYPE)
                {
                    nameString = ResScreenElements.DriveACS880;
                    return new DevInfo(nameString, nameString, 0, DevInfoCode.PRD_TYPE);
                }
            }

            return base.GetDeviceInfo(code);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Core.Lib.BaseClass.FaultLogger GetFaultLogger()
        {
            // A new logger is built on every call, each one reading the FAULTLOG_LATEST group.
            return new FaultLoggerACS800(OpcGroups.GetChild("FAULTLOG_LATEST"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IDriveParameterSource GetParameterSource()
        {
            // The adapter is built once and cached, so the property values and the
            // development-mode check below apply only on the first call; later calls return the
            // same object.
            if (driveParameterSource == null)
            {
                driveParameterSource = new OpcParameterSourceAdapterACS800(((IOpcGroup)OpcGroups.GetChild("SYSTEM DATA")).Children, this.Properties, AuthenticationState.Authenticated);
                // All three identity properties get the same not-online resource text.
                driveParameterSource.DriveProperties.ManualIdentifier = ResDriveACS800.NotOnlineBrowsing;
                driveParameterSource.DriveProperties.DriveModel = ResDriveACS800.NotOnlineBrowsing;
                driveParameterSource.DriveProperties.ProductFamily = ResDriveACS800.NotOnlineBrowsing;
                if (Core.Lib.Utils.Helpers.IsDevelopmentMode)
                {
                    // This constant is written only in development mode, and only when the adapter
                    // is first created.
                    driveParameterSource.DriveProperties.SafetyModuleVersion = 67305472;
                }
            }
            return driveParameterSource;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Reset()
        {
            // A missing reset item is logged but does not stop the method, so the local-status
            // item is still cleared afterwards.
            if (ResetDataItem == null)
            {
                Logger.Error("Reset DataItem of OpcDrive is null.");
            }
            else
            {
                ResetDataItem.Value = true;
            }

            if (LocalStatusDataItem == null)
            {
                Logger.Error("local status DataItem of OpcDrive is null.");
                return;
            }
            // After a reset, IsLocal reads false.
            LocalStatusDataItem.Value = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetItemsToUpdateList()
        {
            // Public entry point to the inherited SetItemsToUpdate.
            SetItemsToUpdate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetLocalControl(bool value)
        {
            // The item is looked up by path here rather than through LocalStatusDataItem, and
            // OnLine follows the value, so turning local control off also marks the item offline.
            IDataItem localControlDataItem = (IDataItem)OpcGroups.GetChild("SYSTEM DATA").GetItem("LOCALSTATUS");
            localControlDataItem.Value = value;
            localControlDataItem.OnLine = value;

            // A direct cast: any other server type throws InvalidCastException here, after the
            // item has already been changed.
            var server = (FakeOpcServerFromFile)base.server;
            // The address sent to the server comes from the same SYSTEM DATA/LOCALSTATUS item
            // written above.
            var localControlDataItemSimIvoke = (IDataItem)OpcGroups.GetChild("SYSTEM DATA").GetItem("LOCALSTATUS");
            server.SimulateOnlineDataChange(localControlDataItemSimIvoke.OpcAddress, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Start()
        {
            if (StartDataItem == null)
            {
                Logger.Error("start DataItem of OpcDrive is null.");
                return;
            }
            // Nothing in this class sets the start item back to false.
            StartDataItem.Value = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartUsingXmlValues()
        {
            // Walks the whole group tree from the root collection.
            UseSerializedXmlValuesRecursive(OpcGroups);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Stop()
        {
            if (StopDataItem == null)
            {
                Logger.Error("stop DataItem of OpcDrive is null.");
                return;
            }
            StopDataItem.Value = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UseSerializedXmlValuesRecursive(IOpcGroup rootGroup)
        {
            ((OpcGroup) rootGroup).UseSerializedXmlValues();
            // Each group, the root included, switches to its serialized XML values before its
            // children do. The cast throws for any IOpcGroup that is not an OpcGroup, and
            // recursion depth equals tree depth.
            if (rootGroup.Children.Count != 0)
            {
                foreach (var childGroup in rootGroup.Children)
                    UseSerializedXmlValuesRecursive(childGroup);
            }
        }
    }
}
