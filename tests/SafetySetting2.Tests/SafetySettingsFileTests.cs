/*
 * These tests round-trip SafetyParameter objects through the module's XML parameter file and
 * through the safety view bytes, and check that the XML reader refuses a cut-off element. They
 * also check that LimitedValueModel reports values outside the loaded parameter's own minimum and
 * maximum. The constructor sets the module's static logger before each test.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Core.Lib.BaseClass;
using Core.Utils;
using SafetySetting2;
using SafetySetting2.Models;
using Xunit;

public class SafetySettingsFileTests
{
    // The module logs through the shell's logger.
    public SafetySettingsFileTests() => Logger.Instance = new CustomLoggerLog4Net();

    // Writes the parameters the way the module's parameter file holds them (a Parameters element,
    // the count, then each parameter, in UTF-16) and reads them back the same way.
    private static List<SafetyParameter> SaveAndLoad(params SafetyParameter[] parameters)
    {
        // GetTempFileName creates an empty file with a unique name, which WriteAllText then
        // overwrites.
        var path = Path.GetTempFileName();
        var text = new StringBuilder();
        // An XmlWriter over a StringBuilder declares utf-16, matching the Encoding.Unicode used to
        // write and read the file.
        using (var writer = XmlWriter.Create(text))
        {
            writer.WriteStartElement("Parameters");
            // The count comes before the parameters, so the reader knows how many ReadFromXml
            // calls to make.
            writer.WriteElementString("Count", parameters.Length.ToString());
            foreach (var p in parameters)
            {
                p.WriteToXml(writer);
            }
            writer.WriteEndElement();
        }
        File.WriteAllText(path, text.ToString(), Encoding.Unicode);

        var loaded = new List<SafetyParameter>();
        using (var reader = XmlReader.Create(new StringReader(File.ReadAllText(path, Encoding.Unicode))))
        {
            // ReadToDescendant stops on Count, and ReadElementContentAsInt reads its value and
            // moves past the element to the first parameter.
            reader.ReadToDescendant("Count");
            var count = reader.ReadElementContentAsInt();
            for (var i = 0; i < count; i++)
            {
                var p = new SafetyParameter();
                Assert.True(p.ReadFromXml(reader));
                loaded.Add(p);
            }
        }
        File.Delete(path);
        return loaded;
    }

    [Fact]
    public void SettingsSavedToAFileLoadBack()
    {
        // One decimal lets 1500.5 keep its fraction through the round trip, within the range 0 to
        // 3000.
        var speed = new SafetyParameter { Name = "SLS1 limit", Group = 200, Index = 22, ValueType = SafetyParameterType.Real32, Decimals = "1", Min = "0", Max = "3000", Unit = "rpm" };
        speed.Value = "1500.5";
        var ack = new SafetyParameter { Name = "Acknowledgement", Group = 10, Index = 2, ValueType = SafetyParameterType.Enumerated };
        ack.ValueNameList.Add(new ParameterItem { Name = "Manual", Value = 0 });
        ack.ValueNameList.Add(new ParameterItem { Name = "Automatic", Value = 1 });
        // Value 1u selects the second list entry, Automatic.
        ack.ValueAsObject = 1u;

        var loaded = SaveAndLoad(speed, ack);

        // The tuples compare name, group, index and unit in one assertion.
        Assert.Equal(("SLS1 limit", 200, 22, "rpm"), (loaded[0].Name, loaded[0].Group, loaded[0].Index, loaded[0].Unit));
        Assert.Equal(1500.5, loaded[0].ValueAsDouble);
        Assert.Equal(new[] { "Manual", "Automatic" }, loaded[1].ValueNameList.ConvertAll(i => i.Name));
        Assert.Equal(1u, loaded[1].ValueAsObject);
    }

    // The safety view the module writes to the drive reads back with each row's type.
    [Fact]
    public void SafetyViewRowsReadBackWithTheirTypes()
    {
        var ack = new SafetyParameter { Group = 10, Index = 2, ValueType = SafetyParameterType.Enumerated, ValueAsObject = 1 };
        var limit = new SafetyParameter { Target = SafetyParameterTarget.FSO, Group = 200, Index = 22, ValueType = SafetyParameterType.Real32, Value = "1.5" };
        var stream = new MemoryStream();
        // ToArray below returns all bytes written, whatever the stream's position.
        SafetySetting2.Managers.Utils.CreateSafetyViewFile(new List<SafetyParameter> { ack, limit }, stream);

        var read = new List<SafetyParameter>();
        Assert.True(SafetySetting2.Managers.Utils.ParseSafetyViewFile(read, stream.ToArray()));

        // The enumerated value was set as an int and must come back as a boxed int 1.
        Assert.Equal((SafetyParameterType.Enumerated, (object)1), (read[0].ValueType, read[0].ValueAsObject));
        Assert.Equal((SafetyParameterTarget.FSO, SafetyParameterType.Real32, "1.5"), (read[1].Target, read[1].ValueType, read[1].Value));
    }

    [Fact]
    public void TruncatedFileIsRefused()
    {
        var p = new SafetyParameter();
        using (var reader = XmlReader.Create(new StringReader("<SafetyParameter><Name>x</Name>")))
        {
            // The element is never closed, so the read fails and returns false.
            Assert.False(p.ReadFromXml(reader));
        }
    }

    [Theory]
    [InlineData("1500", "")]
    [InlineData("3500", Resources.MessageOverMaxValule)]
    [InlineData("-1", Resources.MessageBelowMinValule)]
    public void LoadedLimitIsCheckedAgainstItsRange(string value, string error)
    {
        var parameter = new SafetyParameter { ValueType = SafetyParameterType.Real32, Decimals = "0", Min = "0", Max = "3000", Default = "0" };
        parameter.Value = value;
        // The model's own bounds reach 10000, yet 3500 is reported over maximum, so the loaded
        // parameter's range of 0 to 3000 is what gets checked.
        var model = new LimitedValueModel<double>(null, 0, 0, 10000);

        model.Load(parameter, "SLS");

        // The indexer by property name returns the value's error message, compared here with each
        // case's expected text.
        Assert.Equal(error, model["Value"]);
    }
}
