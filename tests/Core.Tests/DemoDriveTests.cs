using System;
using System.IO;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;
using Core.Utils;
using Unity;
using Xunit;

namespace Core.Tests
{
    /// <summary>A drive of the demo server (FakeOpcServerFromFile), read from its XML file.</summary>
    public sealed class DemoDriveTests : IDisposable
    {
        const string Drive = @"<FakeOpcDrive><OpcGroups><Name>Root</Name><GroupsForSerialization>
  <OpcGroup><Name>SYSTEM DATA</Name><GroupsForSerialization /><_ItemsForSerialization>
    <DataItem><Name>LOCALSTATUS</Name><OpcAddress>ServerName.SYSTEM DATA.LOCALSTATUS</OpcAddress></DataItem>
  </_ItemsForSerialization></OpcGroup>
</GroupsForSerialization><_ItemsForSerialization /></OpcGroups></FakeOpcDrive>";

        readonly string dir = Path.Combine(Path.GetTempPath(), "coretests-" + Guid.NewGuid().ToString("N"));
        readonly IUnityContainer container = new UnityContainer();

        public DemoDriveTests()
        {
            Directory.CreateDirectory(dir);
            var logger = new CustomLoggerLog4Net();
            Logger.Instance = logger;
            container.RegisterInstance<ICustomLogger>(logger);
        }

        public void Dispose()
        {
            container.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void LocalControlSwitchesOnADemoDrive()
        {
            File.WriteAllText(Path.Combine(dir, "Demo.xml"), Drive);
            var server = new FakeOpcServerFromFile(container, container.Resolve<ICustomLogger>(), dir);
            server.ShutDown();
            var drive = (FakeOpcDrive)server.GetDrives()[0];

            drive.SetLocalControl(true);

            var item = drive.OpcGroups.GetChild("SYSTEM DATA").GetItem("LOCALSTATUS");
            Assert.True(item.OnLine);
            Assert.Equal(new object[] { true }, server.ReadValues(new[] { item.OpcAddress }, false));
        }
    }
}
