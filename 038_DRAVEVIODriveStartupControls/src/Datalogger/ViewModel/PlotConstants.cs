namespace DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel
{
    /// <summary>
    /// Keys of the data logger settings stored in a plot's metadata; the converter writes and
    /// reads them back under the same keys.
    /// </summary>
    internal static class PlotConstants
    {
        public const string PlotKindStringProperty = "PlotKind";
        public const string ObserverIndexProperty = "ObserverIndex";
        public const string BoardIdentifierProperty = "BoardIdentifier";
        public const string IntervalTimeProperty = "IntervalTime";
        public const string PostTriggerTimeProperty = "PostTriggerTime";
        public const string SplitterHierarchyElement = ".";
        public const string TriggerIndexProperty = "TriggerIndex";
        public const string TriggerTypeProperty = "TriggerType";
        public const string TimeLevelProperty = "TimeLevel";
        public const string TriggerVariableProperty = "TriggerVariable";
        public const string TriggerHysteresisProperty = "TriggerHysteresis";
        public const string TriggerLevelProperty = "TriggerLevel";
    }
}
