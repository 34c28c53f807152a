/*
 * Checks that the ExternalApi bootstrapper extension gives add-ins core services: a class
 * serializer and a virtual drive launcher factory. Each test builds its own container through
 * Container(), so registrations never leak between tests. In the launcher test the add-in's
 * IVirtualDriveLauncher is registered before the factory is resolved. Calls on the created
 * launcher then reach the add-in, with arguments and callbacks carried over to core's own types.
 * With no add-in launcher registered, Create returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalApi;
using ExternalApi.Interfaces;
using ExternalApi.VirtualDrives;
using Unity;
using Xunit;
using CoreVd = Core.Lib.VirtualDrive;

public class ExternalApiTests
{
    // The container as the Pro shell's bootstrapper joins it.
    private static IUnityContainer Container()
    {
        var container = new UnityContainer();
        container.AddNewExtension<ExternalApiBootstrapperExtension>();
        return container;
    }

    // An add-in's virtual drive launcher: answers as told and records what core asked.
    private class AddInLauncher : IVirtualDriveLauncher
    {
        /// <summary>
        /// Set only by Dispose, so the test can see that disposing core's launcher reached the
        /// add-in's.
        /// </summary>
        public bool Disposed;
        public bool IsConnected => true;
        /// <summary>
        /// Calls back at once, before returning, so the test can read the status right after
        /// CloseRequest with no waiting.
        /// </summary>
        public void CloseRequest(Guid id, Action<object, string, VdRequestStatus> done) => done(id, "gone", VdRequestStatus.DriveNotFound);
        public void DisableRequest(Guid id, Action<object, string, VdRequestStatus> done) { }
        public void EnableRequest(Guid id, Action<object, string, VdRequestStatus> done) { }
        public List<VdMetaData> GetAvailableDrivesTypes() => new List<VdMetaData> { new VdMetaData("X80", @"C:\vd\x80.exe") };
        /// <summary>
        /// Passes one real instance, one Empty and one null, so the test can check how each of the
        /// three crosses into core data.
        /// </summary>
        public void Initialize(Action<IEnumerable<VdInstanceData>> running) =>
            running(new[] { new VdInstanceData(this, Guid.Empty, "VD1", "X80", "1", VdStatus.Running), VdInstanceData.Empty, null });
        /// <summary>
        /// True only for the drive name "VD1"; the type argument is ignored.
        /// </summary>
        public bool RunRequest(string driveName, string type) => driveName == "VD1";
        public string RunRequest(string type) => type + "-1";
        public void Dispose() => Disposed = true;
    }

    [Fact]
    public void AddInSerializesItsStateThroughTheCoreSerializer()
    {
        var serializer = Container().Resolve<IClassSerializer>();
        var xml = serializer.Serialize(new List<string> { "a", "b" });
        Assert.Equal(new[] { "a", "b" }, (List<string>)serializer.Deserialize(xml, typeof(List<string>)));
        // Malformed XML such as "<no" comes back as core's ClassSerializationException.
        Assert.Throws<Core.Lib.Utils.ClassSerializationException>(() => serializer.Deserialize("<no", typeof(List<string>)));
    }

    [Fact]
    public void CoreRunsAnAddInsVirtualDriveThroughTheLauncherFactory()
    {
        var container = Container();
        var addIn = new AddInLauncher();
        container.RegisterInstance<IVirtualDriveLauncher>(addIn);

        var launcher = container.Resolve<CoreVd.IVirtualDriveLauncherFactory>().Create();

        Assert.True(launcher.RunRequest("VD1", "X80"));
        Assert.Equal("X80-1", launcher.RunRequest("X80"));
        var type = launcher.GetAvailableDrivesTypes().Single();
        Assert.Equal(("X80", @"C:\vd\x80.exe"), (type.DriveTypeName, type.DriveFilePath));

        CoreVd.VdRequestStatus status = CoreVd.VdRequestStatus.OK;
        // The status starts as OK, so reading DriveNotFound proves the callback ran and its status
        // was carried over.
        launcher.CloseRequest(Guid.Empty, (o, msg, s) => status = s);
        Assert.Equal(CoreVd.VdRequestStatus.DriveNotFound, status);

        // Instances come over as core data; the empty and missing ones as core's Empty.
        List<CoreVd.VdInstanceData> running = null;
        launcher.Initialize(i => running = i.ToList());
        Assert.Equal(("VD1", CoreVd.VdStatus.Running), (running[0].Name, running[0].Status));
        Assert.Same(CoreVd.VdInstanceData.Empty, running[1]);
        Assert.Same(CoreVd.VdInstanceData.Empty, running[2]);

        launcher.Dispose();
        Assert.True(addIn.Disposed);
    }

    [Fact]
    public void WithoutAnAddInLauncherTheFactoryCreatesNone()
    {
        // Nothing is registered as IVirtualDriveLauncher here, so Create gives null.
        Assert.Null(Container().Resolve<CoreVd.IVirtualDriveLauncherFactory>().Create());
    }
}
