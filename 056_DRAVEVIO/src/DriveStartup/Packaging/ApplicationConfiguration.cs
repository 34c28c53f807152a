/*
 * Holds the application configuration mapped to XML: tools, scripts, steps definitions, reports,
 * schemes and commands, plus a manual, executables and a supported core version attribute.
 * GetCommand looks up a command's value by its key.
 */
using System.Linq;
using System.Xml.Serialization;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;

namespace DRAVEVIO.DriveStartup.Packaging
{
  public class ApplicationConfiguration
  {
    /// <summary>
    /// Every list starts as an empty array, so a fresh object can be enumerated without null
    /// checks.
    /// </summary>
    public ApplicationConfiguration()
    {
      Tools = new ConfigurationFile[0];
      Scripts = new ConfigurationFile[0];
      StepsDefinitions = new UserTypeDependantFile[0];
      Reports = new ConfigurationFile[0];
      CommissioningManual = ConfigurationFile.Empty;
      Schemes = new DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Scheme.Scheme[0];
      Commands = new KeyValue[0];
      Executables = new Executables();
    }

    [XmlArray("Commands")]
    [XmlArrayItem("Command")]
    public virtual KeyValue[] Commands { get; set; }

    [XmlElement("CommissioningManual")]
    public virtual ConfigurationFile CommissioningManual { get; set; }

    public Executables Executables { get; set; }

    [XmlAttribute("supportedCoreVersion")]
    public virtual string MinimalSupportedCoreVersion { get; set; }

    [XmlArrayItem("Report")]
    [XmlArray("Reports")]
    public virtual ConfigurationFile[] Reports { get; set; }

    [XmlArrayItem("Scheme")]
    [XmlArray("Schemes")]
    public virtual DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Scheme.Scheme[] Schemes { get; set; }

    [XmlArrayItem("Script")]
    [XmlArray("Scripts")]
    public virtual ConfigurationFile[] Scripts { get; set; }

    [XmlArrayItem("StepsDefinition")]
    [XmlArray("StepsDefinitions")]
    public virtual UserTypeDependantFile[] StepsDefinitions { get; set; }

    [XmlArrayItem("Tool")]
    [XmlArray("Tools")]
    public virtual ConfigurationFile[] Tools { get; set; }

    public string GetCommand(string key)
    {
      // Commands can still be set to null after construction, so a missing list yields null
      // instead of an exception.
      if (Commands == null)
        return null;
      // The key must match exactly. No match gives null, while two commands with the same key make
      // SingleOrDefault throw.
      var command = Commands.SingleOrDefault(c => c.Key == key);
      return (string) command?.Value;
    }
  }
}
