using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using Xunit;

namespace WizardDrive.Tests
{
    public class OpcAddressTests
    {
        [Fact]
        public void AParameterFormsItsOpcAddressOnTheChannelItIsReadOn()
        {
            // As the board builder reads the configured software package version parameter of a drive (channel 0, node 0), in the
            // braced form the OPC server reads.
            var channel = new ChannelInfo("drive");

            Assert.Equal("{0}{0}Par.7.5", ParameterAddress.Parse("P.7.5").ToOpcParameterFormat(channel).GetFullAddress());
        }
    }
}
