namespace DRAVEVIO.DriveStartup.Parameters.StepsDefinition
{
    /// <summary>
    /// Names of a parameter node in a steps definition file: a component whose DataBinding holds a
    /// parameter address, with its bit descriptions and possible values as <see cref="XmlParameterWriter"/>
    /// writes them (the "ns" prefix is the one the steps traverser gives the file's namespace).
    /// </summary>
    internal static class XmlConstants
    {
        public const string AddressAttributeName = "DataBinding";
        public const string BitDescriptionNodeName = "ns:Attributes/ns:Attr";
        public const string BitIndexAttributeName = "BitNumber";
        public const string EnumValueDescriptionNodeName = "ns:PossibleValues/ns:Value";
    }

    /// <summary>
    /// The attributes of a parameter node that the parameter source items read and write.
    /// </summary>
    internal class ParameterXmlTypeDefinitions
    {
        public static ParameterXmlTypeDefinitions Default { get; } = new ParameterXmlTypeDefinitions();

        public string ParameterNodeAddressAttributeName => XmlConstants.AddressAttributeName;
        public string ParameterNodeNameAttributeName => "DisplayName";
        public string ParameterNodeDefaultValueAttributeName => "DefaultValue";
        public string ParameterNodeUnitAttributeName => "Unit";
        public string ParameterNodeMaxAttributeName => "Max";
        public string ParameterNodeMinAttributeName => "Min";
        public string ParameterNodeStateAttributeName => "State";
        public string ListAdditionsAttributeName => "ListAdditions";
        public string ComponentUniqueIdName => "Id";
    }

    internal static class ParameterConstants
    {
        /// <summary>Opens the list index shown after a parameter's address.</summary>
        public const string IndexerStart = "[";
    }
}
