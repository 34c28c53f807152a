/*
 * Defines the object shape that XmlSerializer maps the configuration XML onto: a Config root
 * holding a drive type, general settings with three parameter lists, and start-up groups for
 * actual values and leg control. Each constructor creates its own lists and child objects, so
 * sections missing from the XML come out empty rather than null. Parameters are identified by
 * integer Group and Index values.
 */
using System.Xml.Serialization;
namespace DCTx80_Assistant.Model
{
    /// <summary>
    /// XmlType makes the serializer use the name Config instead of the class name.
    /// </summary>
    [XmlType(TypeName = "Config")]
    public class DCTx80_Config
    {
        public string DriveType { get; set; }
        public GeneralSettings GeneralSettings { get; set; }
        public StartUp StartUp { get; set; }

        public DCTx80_Config()
        {
            GeneralSettings = new GeneralSettings();
            StartUp = new StartUp();
        }
    }

    /// <summary>
    /// Serialized under the name Parameter, and identified by its Group and Index pair.
    /// </summary>
    [XmlType(TypeName = "Parameter")]
    public class DCTx80_ConfigParameter
    {
        public int Group { get; set; }
        public int Index { get; set; }
        public System.Collections.Generic.List<VisibleItem> VisibleSelectionListItems{ get; set; }

        public DCTx80_ConfigParameter()
        {
            VisibleSelectionListItems = new System.Collections.Generic.List<VisibleItem>();
        }
    }

    /// <summary>
    /// Holds only an Index and appears in a leg-control group's CycleTimeDisabling list.
    /// </summary>
    public class DisableCycleTime
    {
        public int Index { get; set; }
    }

    public class GeneralSettings
    {
        public System.Collections.Generic.List<DCTx80_ConfigParameter> GeneralParameters { get; set; }
        public System.Collections.Generic.List<DCTx80_ConfigParameter> LoadConfiguration { get; set; }
        public System.Collections.Generic.List<DCTx80_ConfigParameter> SupplyConfiguration { get; set; }

        public GeneralSettings()
        {
            LoadConfiguration = new System.Collections.Generic.List<DCTx80_ConfigParameter>();
            SupplyConfiguration = new System.Collections.Generic.List<DCTx80_ConfigParameter>();
            GeneralParameters = new System.Collections.Generic.List<DCTx80_ConfigParameter>();
        }
    }

    /// <summary>
    /// The constructor creates only the list. The two single parameters stay null when the XML
    /// omits them, so readers must check them before use.
    /// </summary>
    public class LegControlParameterGroup
    {
        public System.Collections.Generic.List<DisableCycleTime> CycleTimeDisabling { get; set; }
        public DCTx80_ConfigParameter LegControlModeParameter { get; set; }
        public DCTx80_ConfigParameter LegCycleTimeParameter { get; set; }

        public LegControlParameterGroup()
        {
            CycleTimeDisabling = new System.Collections.Generic.List<DisableCycleTime>();
        }
    }

    public class StartUp
    {
        public System.Collections.Generic.List<ActualValueParameterGroup> ActualValues { get; set; }

        public System.Collections.Generic.List<LegControlParameterGroup> LegControl { get; set; }

        public StartUp()
        {
            ActualValues = new System.Collections.Generic.List<ActualValueParameterGroup>();
            LegControl = new System.Collections.Generic.List<LegControlParameterGroup>();
        }
    }

    public class VisibleItem
    {
        public int Index { get; set; }
    }
}
