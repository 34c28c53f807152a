using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Core.Utils;
using SafetySetting2.Managers;
using SafetySetting2.Models;
using Xunit;

public class SafetyFunctionsManagerTests
{
    // An FSO safety function definition inside a node partition section. The reader is called
    // directly: the public update path also touches the WPF message window, which Mono cannot load.
    [Fact]
    public void EntriesAfterANodeTwoLineUseTheG2Groups()
    {
        var lines = new[]
        {
            "%NODEPARTITIONENTRYBEGIN%",
            "NODE (2)",
            "%ParameterEntryBegin%ParameterGroup=100.1ParameterFunctionVersionIndex=0G2ParameterGroup=200.1G2ParameterFunctionVersionIndex=0ParameterFunctionName=SLSParameterFunctionVersion=1ParameterFunctionMain=12.5%ParameterEntryEnd%",
            "%NodePartitionEntryEnd%"
        };
        var manager = new SafetyFunctionsManager(new CustomLoggerLog4Net(), null);
        var load = typeof(SafetyFunctionsManager).GetMethod("LoadSafetyFunctions", BindingFlags.NonPublic | BindingFlags.Instance);

        load.Invoke(manager, new object[] { new MemoryStream(Encoding.ASCII.GetBytes(string.Join("\r\n", lines))), SafetyFuncSource.FSO });

        Assert.Equal(200, manager.FsoSafetyFuncs.Single().GetParameters().Single().Group);
    }
}
