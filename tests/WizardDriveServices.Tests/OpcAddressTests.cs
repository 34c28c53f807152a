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
            // As the board builder reads the configured software package version parameter of a drive (channel 0, node 0).
            var channel = new ChannelInfo("drive");

            Assert.Equal("0/0Par.7.5", ParameterAddress.Parse("P.7.5").ToOpcParameterFormat(channel).GetFullAddress());
        }
    }
}
