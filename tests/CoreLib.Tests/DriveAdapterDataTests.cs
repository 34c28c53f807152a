using Core.Lib.Utils;
using Xunit;

namespace CoreLib.Tests
{
    /// <summary>The drive adapter data shipped beside Core.Lib.dll (Data/DriveSupport.dat), as the container reads it.</summary>
    public class DriveAdapterDataTests
    {
        [Fact]
        public void ShippedDataFileIsFoundAndRead()
        {
            // Made from the assembly's own place: the data, not the assembly, is read (reading the assembly threw).
            var container = new DriveAdapterContainer();

            // Read from the file, the list of drives is empty, not missing as with no file.
            Assert.Empty(container.GetAllSupportedDeviceNames());
            Assert.False(container.IsDriveSupported("any"));
        }
    }
}
