using System.Reflection;

namespace DRAVEVIO.DriveStartup.Commons
{
    /// <summary>The wizard assembly's description, named in the log when the container is built.</summary>
    public sealed class DriveStartupCommonsAssemblyInfo
    {
        public static DriveStartupCommonsAssemblyInfo Self { get; } = new DriveStartupCommonsAssemblyInfo();

        public string ComponentName => typeof(DriveStartupCommonsAssemblyInfo).Assembly.GetName().Name;
    }
}
