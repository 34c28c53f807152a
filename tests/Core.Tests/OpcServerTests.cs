/*
 * Checks the OPC wrapper classes against fakes from Tests.Shared, whose handler gets the called
 * member's name and arguments and answers per member, so no real OPC server or drive is needed.
 * Each test builds its own fakes and objects and shares no state with the others.
 */
using System.Collections.Generic;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;
using Tests.Shared;
using Xunit;

namespace Core.Tests
{
    /// <summary>The OPC wrapper's address, drive property and group classes, as the OPC servers use them.</summary>
    public sealed class OpcServerTests
    {
        [Fact]
        public void AParameterAddressThatCreateStringWritesIsAParameterAddress()
        {
            // A string built by CreateString from the four numbers must be recognised, while a
            // hand-written dotted "PAR" form is not.
            Assert.True(OpcParameterAddress.IsParameterAddress(OpcParameterAddress.CreateString(0, 2, 12, 5)));
            Assert.False(OpcParameterAddress.IsParameterAddress("PAR.012.005"));
        }

        [Fact]
        public void AnAch180DriveGetsTheAch180ManualKey()
        {
            // Only GetDeviceInfo answers; the requested code in a[0] picks the product type text
            // or the firmware text, and every other code gets an empty string.
            var drive = Fake<IDeviceDrive>.Of((n, a) => n != "GetDeviceInfo" ? null
                : new DevInfo(null, (DevInfoCode)a[0] == DevInfoCode.PRD_TYPE ? "ACH180_KIND" : (DevInfoCode)a[0] == DevInfoCode.SW_VERSION_FW ? "ACH180 v2.15.0" : "", 0, (DevInfoCode)a[0]));

            // The expected key is "ACH180" followed by the digits of version 2.15.0 and then "xx".
            Assert.Equal("ACH180215xx", new DrivePropertiesCreatorACSX80(null).Create(drive).ManualIdentifier);
        }

        [Fact]
        public void AGroupBringsItsItemsOnlineAgainAfterGoingOffline()
        {
            var polled = new List<IDataItem>();
            // The fake server records which items are being polled: StartUpdatingItem adds the
            // item and StopUpdatingItem removes it, so the list ends up holding the items still
            // polled.
            var server = Fake<IServer>.Of((n, a) =>
            {
                if (n == "StartUpdatingItem") polled.Add((IDataItem)a[0]);
                if (n == "StopUpdatingItem") polled.Remove((IDataItem)a[0]);
                return null;
            });
            var item = new DataItem { Server = server, Name = "Speed" };
            var group = new OpcGroup("Actual", null, null);
            group.Items.Add(item);
            var updates = 0;
            group.Updated += i => updates++;

            // As a fault logger's StartUpdating, StopUpdating and StartUpdating set it.
            group.OnLine = true;
            group.OnLine = false;
            group.OnLine = true;
            item.UpdateValue(1.0);

            Assert.True(item.OnLine);
            // A single entry shows that going offline stopped the first polling before the second
            // start began it again.
            Assert.Equal(new IDataItem[] { item }, polled);
            Assert.Equal(1, updates);
        }

        [Fact]
        public void ATriggerThatSupportsOnlyTheDeviceFaultOffersAFaultTrigger()
        {
            // The drive answers each trigger item: no datalogger kinds, no time levels, and only the device fault supported.
            var server = Fake<IOpcServer>.Of((n, a) => n != "ReadValues" ? null
                : ((string[])a[0])[0].EndsWith(".DTYPE") ? new object[] { new int[0] }
                : ((string[])a[0])[0].EndsWith(".DLTYP") ? new object[0]
                : new object[] { ((string[])a[0])[0].EndsWith(".TriggerDeviceFault") });
            var props = new TriggerProperties();

            // ReadTriggerProperties fills props through ref; the fake answers each ReadValues call
            // by the suffix of the first requested address.
            Assert.Equal(1, new OpcDriveACSX80(null, server, "Drive", null, null, null, null, null, null, null).ReadTriggerProperties(0, ref props));
            Assert.Equal(TriggerType.Fault, Assert.Single(props.TriggerTypes));
        }

        [Fact]
        public void DisposingTheServerRemovesTheMonitoringGroup()
        {
            var deleted = new List<int>();
            var groups = Fake<IGroupManager>.Of((n, a) =>
            {
                // CreateGroup with four arguments returns a fake item manager; every DeleteGroup
                // records the handle it was given.
                if (n == "CreateGroup" && a.Length == 4) return Fake<OpcRcw.Da.IOPCItemMgt>.Of((m, b) => null);
                if (n == "DeleteGroup") deleted.Add((int)a[0]);
                return null;
            });
            var server = new OpcServer(null, Fake<ICustomLogger>.Of((n, a) => null), null, Fake<ICommonGroupContainer>.Of((n, a) => null), groups,
                Fake<IItemAttributeReader>.Of((n, a) => null), null, null, null, Fake<IOpcDriveFactory>.Of((n, a) => null), null, null);
            server.InitMonitoringBuffers(1);

            server.Dispose();

            // Exactly one deletion: the group made by InitMonitoringBuffers(1) is removed once on
            // Dispose.
            Assert.Single(deleted);
        }
    }
}
