using System;
using System.IO;
using MonCtrlLib;
using Xunit;

public class MonitorConfigurationTests
{
    // Reading a saved monitor back (style, pens, signals) sets its colours through a check that
    // shows a WPF message box type, which cannot load here: only the paths without colours run.
    private static IMonitorConfiguration ReadBack(string text)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, text);
        var config = new MonitorControlConfigurationProvider(null, null).ReadConfiguration(file, false, null);
        File.Delete(file);
        return config;
    }

    [Fact]
    public void UnreadableConfigurationGivesNone()
    {
        Assert.Null(ReadBack("no configuration"));
    }

    [Theory]
    [InlineData(UserDisplayFormat.hexa_format, "1F", 0, 31d)]
    [InlineData(UserDisplayFormat.binary_format, "101", 0, 5d)]
    [InlineData(UserDisplayFormat.binary_format, "102", -1, 0d)]
    [InlineData(UserDisplayFormat.float_format, "2.5", 0, 2.5)]
    [InlineData(UserDisplayFormat.hexa_format, " ", -1, 0d)]
    public void SignalReadsTypedValuesInItsDisplayFormat(UserDisplayFormat format, string text, int result, double value)
    {
        var signal = new Signal("S", 0, 1, null, null) { UserDisplayFormat = format };

        Assert.Equal(result, signal.GetStringAsValue(text, out double read));
        Assert.Equal(value, read);
    }
}
