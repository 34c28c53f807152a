/*
 * Wraps one parameter node from a steps-definition XML document as an editable row whose columns
 * are ordered by SDColumnIndexes. The constructor reads every attribute once through an
 * XmlParameterReader and caches it in fields. Each property setter sends the new value through a
 * lazily created XmlParameterWriter. When the writer reports success, the setter re-reads the
 * value through the reader and marks the row Modyfied. Because State is itself written to the XML,
 * calling Accept or editing any column changes the node's state attribute as well as the cached
 * field.
 */
namespace DRAVEVIO.DriveStartup.Parameters.StepsDefinition
{
    using System;
    using System.ComponentModel;
    using System.Xml;

    using global::Core.Lib.Extensions;
    using DriveConnectivity.Api.Parameters;
    using DriveConnectivity.Parameters;

    using Utils;

    /// <summary>
    /// A row is identified by its step id and component id (see GetSubKeys), and its parameter
    /// address comes from the node's address attribute.
    /// </summary>
    public class StepsDefinitionParameterSourceItem : ParameterSourceItem
    {
        /// <summary>
        /// Column positions for the ColumnIndex attributes below; the numbers run from 0 for
        /// Address to 10 for ComponentId, so a new column needs a new constant and every later
        /// index shifted to match.
        /// </summary>
        public class SDColumnIndexes
        {
            public const int Address     = 0;
            public const int Name        = 1;
            public const int DefaultValue= 2;
            public const int Unit        = 3;
            public const int Min         = 4;
            public const int Max         = 5;
            public const int PossibleValues= 6;
            public const int BitDescriptions= 7;
            public const int ComponentType = 8;
            public const int StepId        = 9;
            public const int ComponentId   = 10;
        }

        /// <summary>
        /// Despite the name, this holds the UnifiedForm of the already parsed address, not the raw
        /// attribute text.
        /// </summary>
        private readonly string       m_addressNotParsed;
        /// <summary>
        /// When present, this is appended to the displayed Address after
        /// ParameterConstants.IndexerStart; it is read once and never rewritten.
        /// </summary>
        private readonly string       m_listAdditions;
        private readonly XmlNode      m_node;
        private readonly XmlParameterReader m_reader;

        private BitDescription[]      m_bit;
        private string                m_ComponentUniqueIdName;
        private string                m_defaultValue;
        private string                m_max;
        private string                m_min;
        private string                m_name;
        private EnumValue[]           m_possibleValues;
        private ParameterState        m_state;
        private string                m_unit;

        /// <summary>
        /// Left null until the first edit; Changer creates it on demand so rows that are only
        /// viewed never build a writer.
        /// </summary>
        private XmlParameterWriter    m_writer;
        private string                m_componentType;
        private string                m_stepId;

        public StepsDefinitionParameterSourceItem(string stepId, string componentType, XmlNode node, XmlNamespaceManager namespaceMgr)
        {
            StepId                  = stepId;
            ComponentType           = componentType;
            m_node                  = node;
            m_reader                = new XmlParameterReader(ComponentType, m_node, namespaceMgr);
            // The raw address attribute is parsed first, so a malformed address fails here in the
            // constructor, before any other attribute is read.
            var address             = ParameterAddress.Parse(m_reader.GetAttributeValue(ParameterXmlTypeDefinitions.Default.ParameterNodeAddressAttributeName));
            m_addressNotParsed      = address.UnifiedForm;
            m_name                  = (string)m_reader.GetAttributeValue(ParameterXmlTypeDefinitions.Default.ParameterNodeNameAttributeName);
            m_defaultValue          = (string)m_reader.GetAttributeValue(ParameterXmlTypeDefinitions.Default.ParameterNodeDefaultValueAttributeName);
            m_unit                  = (string)m_reader.GetAttributeValue(ParameterXmlTypeDefinitions.Default.ParameterNodeUnitAttributeName);
            m_max                   = (string)m_reader.GetAttributeValue(ParameterXmlTypeDefinitions.Default.ParameterNodeMaxAttributeName);
            m_min                   = (string)m_reader.GetAttributeValue(ParameterXmlTypeDefinitions.Default.ParameterNodeMinAttributeName);
            m_listAdditions         = (string)m_reader.GetAttributeValue(ParameterXmlTypeDefinitions.Default.ListAdditionsAttributeName);
            m_ComponentUniqueIdName = (string)m_reader.GetAttributeValue(ParameterXmlTypeDefinitions.Default.ComponentUniqueIdName);
            m_possibleValues        = (EnumValue[])m_reader.GetPossibleValues();
            m_bit                   = (BitDescription[])m_reader.GetBitDescriptions();
            // With no state attribute in the XML the row starts as Released; an edit later moves it
            // to Modyfied.
            m_state                 = ParseParameterState(m_reader);
            // The parameter is built by parsing the unified form again rather than the raw
            // attribute, so its address matches what this row displays minus the list additions.
            m_parameter             = new Parameter(ParameterAddress.Parse(m_addressNotParsed), m_name);
        }

        /// <summary>
        /// The address has been modified from the original to be suitable for presentation. If the address needs
        /// to be mapped using Address.Parse then use <see cref="Parameter.Address"/>.
        /// </summary>
        [ColumnIndex(SDColumnIndexes.Address)]
        public override string Address => m_addressNotParsed + (m_listAdditions.IsNotNullAndNotEmpty() ? ParameterConstants.IndexerStart + m_listAdditions : string.Empty);

        [DisplayName("Bit Descriptions")]
        [ColumnIndex(SDColumnIndexes.BitDescriptions)]
        public override BitDescription[] BitDescriptions
        {
            get { return m_bit; }
            set
            {
                // ChangeBitDescriptions returns false when the writer rejects the value; the
                // cached array and the state then stay as they were.
                if (Changer.ChangeBitDescriptions(value))
                {
                    // The array is re-read rather than taken from value, so the cache shows
                    // exactly what the writer stored in the node.
                    m_bit = (BitDescription[])m_reader.GetBitDescriptions();
                    // This assignment goes through the State setter, so it also writes the state
                    // attribute into the XML.
                    State = ParameterState.Modyfied;
                }
            }
        }

        [DisplayName("Component Id")]
        [ColumnIndex(SDColumnIndexes.ComponentId)]
        public string ComponentId
        {
            get { return m_ComponentUniqueIdName; }
            set
            {
                // ComponentId is editable, unlike StepId and ComponentType, and it feeds the
                // second sub key returned by GetSubKeys.
                if (Changer.SetAttributeWithSchemaValidation(ParameterXmlTypeDefinitions.Default.ComponentUniqueIdName, value))
                {
                    m_ComponentUniqueIdName = (string)m_reader.GetAttributeValue(ParameterXmlTypeDefinitions.Default.ComponentUniqueIdName);
                    State = ParameterState.Modyfied;
                }
            }
        }

        [ColumnIndex(SDColumnIndexes.ComponentType)]
        [DisplayName("Component Type")]
        public string ComponentType
        {
            get { return m_componentType; }
            // Only the constructor assigns this; the same value is passed to both the reader and
            // the writer.
            private set { m_componentType = value; }
        }

        [ColumnIndex(SDColumnIndexes.DefaultValue)]
        public override string DefaultValue
        {
            get { return m_defaultValue; }
            set
            {
                // All string setters follow this pattern: write with schema validation, then on
                // success re-read the attribute and mark the row Modyfied; on failure nothing
                // changes.
                if (Changer.SetAttributeWithSchemaValidation(ParameterXmlTypeDefinitions.Default.ParameterNodeDefaultValueAttributeName, value))
                {
                    m_defaultValue = (string)m_reader.GetAttributeValue(ParameterXmlTypeDefinitions.Default.ParameterNodeDefaultValueAttributeName);
                    State = ParameterState.Modyfied;
                }
            }
        }

        [ColumnIndex(SDColumnIndexes.Max)]
        public override string Max
        {
            get { return m_max; }
            set
            {
                // Max and Min are written independently, each through its own attribute.
                if (Changer.SetAttributeWithSchemaValidation(ParameterXmlTypeDefinitions.Default.ParameterNodeMaxAttributeName, value))
                {
                    m_max = (string)m_reader.GetAttributeValue(ParameterXmlTypeDefinitions.Default.ParameterNodeMaxAttributeName);
                    State = ParameterState.Modyfied;
                }
            }
        }

        [ColumnIndex(SDColumnIndexes.Min)]
        public override string Min
        {
            get { return m_min; }
            set
            {
                if (Changer.SetAttributeWithSchemaValidation(ParameterXmlTypeDefinitions.Default.ParameterNodeMinAttributeName, value))
                {
                    m_min = (string)m_reader.GetAttributeValue(ParameterXmlTypeDefinitions.Default.ParameterNodeMinAttributeName);
                    State = ParameterState.Modyfied;
                }
            }
        }

        [ColumnIndex(SDColumnIndexes.Name)]
        public override string Name
        {
            get { return m_name; }
            set
            {
                // Renaming updates only the name attribute and m_name; the Parameter built in the
                // constructor keeps the name it was created with.
                if (Changer.SetAttributeWithSchemaValidation(ParameterXmlTypeDefinitions.Default.ParameterNodeNameAttributeName, value))
                {
                    m_name = (string)m_reader.GetAttributeValue(ParameterXmlTypeDefinitions.Default.ParameterNodeNameAttributeName);
                    State = ParameterState.Modyfied;
                }
            }
        }

        [DisplayName("Possible Values")]
        [ColumnIndex(SDColumnIndexes.PossibleValues)]
        public override EnumValue[] PossibleValues
        {
            get { return m_possibleValues; }
            set
            {
                // Same pattern as BitDescriptions: the cache is refreshed from the node only after
                // a successful write.
                if (Changer.ChangePossibleValues(value))
                {
                    m_possibleValues = (EnumValue[])m_reader.GetPossibleValues();
                    State            = ParameterState.Modyfied;
                }
            }
        }

        /// <summary>
        /// Hidden from property grids, since the state is driven by edits and Accept rather than
        /// typed in directly.
        /// </summary>
        [Browsable(false)]
        public override ParameterState State
        {
            get { return m_state; }
            set
            {
                // An unchanged state writes nothing, so repeated edits that each set Modyfied touch
                // the XML only once.
                if (State == value)
                {
                    return;
                }

                // The enum member name is written as text, which is the form ParseParameterState
                // expects when it reads it back.
                if (Changer.SetAttributeWithSchemaValidation(ParameterXmlTypeDefinitions.Default.ParameterNodeStateAttributeName, value.ToString()))
                {
                    // The state is re-parsed from the node so m_state reflects what was stored; if
                    // the write fails, m_state keeps its old value.
                    m_state = ParseParameterState(m_reader);
                }
            }
        }

        [DisplayName("Step Id")]
        [ColumnIndex(SDColumnIndexes.StepId)]
        public string StepId
        {
            get { return m_stepId; }
            private set { m_stepId = value; }
        }

        [ColumnIndex(SDColumnIndexes.Unit)]
        public override string Unit
        {
            get { return m_unit; }
            set
            {
                if (Changer.SetAttributeWithSchemaValidation(ParameterXmlTypeDefinitions.Default.ParameterNodeUnitAttributeName, value))
                {
                    m_unit = (string)m_reader.GetAttributeValue(ParameterXmlTypeDefinitions.Default.ParameterNodeUnitAttributeName);
                    State = ParameterState.Modyfied;
                }
            }
        }

        /// <summary>
        /// Built on first use from ComponentType and the same node the reader reads, so later reads
        /// see values written here.
        /// </summary>
        private XmlParameterWriter Changer => m_writer ?? (m_writer = new XmlParameterWriter(ComponentType, m_node));

        public override void Accept()
        {
            // Goes through the State setter; if the row is already Accepted, nothing is written.
            State = ParameterState.Accepted;
        }

        public override string[] GetSubKeys()
        {
            // Order matters to callers: StepId first, then ComponentId.
            return new[] { StepId, ComponentId };
        }

        private ParameterState ParseParameterState(XmlParameterReader reader)
        {
            // The out overload reports whether the state attribute exists, which lets a missing
            // attribute fall through to Released.
            if (reader.GetAttributeValue(ParameterXmlTypeDefinitions.Default.ParameterNodeStateAttributeName, out var value))
            {
                // Enum.Parse is case-sensitive here, so text that is not a ParameterState member
                // name throws ArgumentException instead of defaulting.
                return (ParameterState)Enum.Parse(typeof(ParameterState), value);
            }

            // Reached only when the node has no state attribute.
            return ParameterState.Released;
        }
    }
}
