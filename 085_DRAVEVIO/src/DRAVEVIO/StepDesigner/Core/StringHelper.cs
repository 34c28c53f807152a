namespace DRAVEVIO.StepDesigner.Core
{
    /// <summary>
    /// Names of the step definition file's root: the wizard schema (StepsDefinition.xsd) and its
    /// attributes.
    /// </summary>
    internal static class StringHelper
    {
        internal const string WizardSchemaNameSpace = "http://tempuri.org/StepsDefinition.xsd";
        internal const string WizardSchemaInstanceNameSpace = "http://www.w3.org/2001/XMLSchema-instance";
        internal const string WizardSchemaName = WizardSchemaNameSpace + " StepsDefinition.xsd";
        internal const string StepsDefinition = "StepsDefinition";
        internal const string SchemaInstance = "xsi";
        internal const string SchemaLocation = "schemaLocation";
        internal const string Version = "version";
        internal const string Status = "Status";
    }
}
