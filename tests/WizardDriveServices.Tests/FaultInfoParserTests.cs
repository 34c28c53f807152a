/*
 * Checks that FaultInfoParser reads the fault state and the fault type from the words of a drive's
 * fault text, for faults and for warnings.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults;
using Xunit;

namespace WizardDrive.Tests
{
    public class FaultInfoParserTests
    {
        [Fact]
        public void A_fault_text_gives_its_state_and_type()
        {
            var logger = new QuietLogger();

            Assert.Equal(FaultState.Active, FaultInfoParser.ParseState("Active Fault 2310 Overcurrent", logger));
            Assert.Equal(FaultType.Fault, FaultInfoParser.ParseType("Active Fault 2310 Overcurrent", logger));
            // The type comes from the "Warning" word even when the state word is "Unknown".
            Assert.Equal(FaultType.Warning, FaultInfoParser.ParseType("Unknown Warning A2A1 Current calibration", logger));
        }
    }
}
