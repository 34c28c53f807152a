namespace Core.Modules.DrivesInstalledBase.Providers.ExternalTypes
{
    // The data targets of the service report wizard that the factories read the report from: a
    // component's DataTarget, or a table cell's TargetDataBinding, carries one of these names.

    internal static class WizardTableTargets
    {
        public const string PropertyMaintainedComponents = "MaintainedComponents";
        public const string TargetDataBinding_MaintainedComponents_SerialNumber = "MaintainedComponents.SerialNumber";
        public const string TargetDataBinding_MaintainedComponents_OldSerialNumber = "MaintainedComponents.OldSerialNumber";
        public const string TargetDataBinding_MaintainedComponents_Description = "MaintainedComponents.Description";
        public const string TargetDataBinding_MaintainedComponents_ParentSerialNumber = "MaintainedComponents.ParentSerialNumber";
        public const string TargetDataBinding_MaintainedComponents_MaterialCode = "MaintainedComponents.MaterialCode";
        public const string TargetDataBinding_MaintainedComponents_Action = "MaintainedComponents.Action";
        public const string TargetDataBinding_MaintainedComponents_Version = "MaintainedComponents.Version";
        public const string TargetDataBinding_MaintainedComponents_Position = "MaintainedComponents.Position";
        public const string PropertyMaterials = "Materials.";
        public const string TargetDataBinding_Materials_Type = "Type";
        public const string TargetDataBinding_Materials_MaterialCode = "MaterialCode";
        public const string TargetDataBinding_Materials_Installed = "Installed";
        public const string TargetDataBinding_Materials_LongLifeFan = "LongLifeFan";
    }

    /// <summary>
    /// The report's groups whose names (taken with nameof) start the bindings of their entries.
    /// </summary>
    internal static class EventServiceReports
    {
        public const string Faults = nameof(Faults);
        public const string ReplacedParts = nameof(ReplacedParts);
    }

    internal static class DibServiceDataBinding
    {
        public const string AttachmentNameAndValue = "Attachments";
    }
}
