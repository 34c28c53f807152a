using System.IO;
using Core.Lib.BaseClass;
using Core.Modules.ParameterBrowser.Import;
using Core.Utils;
using Xunit;

namespace Core.Tests
{
    /// <summary>
    /// The Drive Studio parameter file (.dsp) that the browser's open dialogs offer, read as
    /// RepositoryViewModel.Load's ".dsp" branch reads it (Load itself names WPF types, not under Mono).
    /// </summary>
    public class DriveStudioFileTests
    {
        [Fact]
        public void ParametersOfADriveStudioFileAreRead()
        {
            Logger.Instance = new CustomLoggerLog4Net();
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "#DSP 1.0 Drive Studio\n#DSP Parameters Drive Studio\nDrive1;ACSM1\n"
                + "10;GroupDefinitionMarker;GroupDefinitionType;Start\n2;1002;1;Speed ref;0;1500;0;rpm;;;120;;;;0\n");
            try
            {
                var data = new DriveStudioParameterFileReader(Logger.Instance).ReadParameterData(file);

                var group = Assert.Single(data.ParameterGroupList);
                Assert.Equal("Start", group.Name);
                var parameter = Assert.Single(group.ParameterList).Parameter;
                Assert.Equal("Speed ref", parameter.Name);
                Assert.Equal(120.0, parameter.Value);
                Assert.Equal("Drive1", data.DriveProperties.Name);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
