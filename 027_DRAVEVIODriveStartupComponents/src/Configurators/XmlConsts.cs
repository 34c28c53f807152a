/*
 * Names the XML elements of data logger items and triggers as constants, and joins some of them
 * into two relative paths. Constants.EElements reuses the data item names and path, so a change
 * here changes both.
 */
namespace DRAVEVIO.DriveStartup.Components.Configurators
{
    // Element and attribute names of the data logger's saved items and triggers (attributes are
    // written in lower camel case of the config property they hold).
    internal static class XmlConsts
    {
        public const string DataItem = "DataItem";
        public const string DataItemList = "DataItems";
        /// <summary>
        /// Joined at compile time into "ns:DataItems/ns:DataItem". The ns prefix must be bound to a
        /// namespace by whoever evaluates the path.
        /// </summary>
        public const string DataItemDataPath = "ns:" + DataItemList + "/ns:" + DataItem;
        public const string DataItemDataBinding = "DataBinding";
        public const string DataItemDisplayName = "DisplayName";
        public const string DataItemOffsetName = "Offset";
        public const string DataItemScaleName = "Scale";
        public const string DataItemBitName = "Bit";
        public const string DataLoggerTrigger = "DataLoggerTrigger";
        public const string DataLoggerTriggers = "DataLoggerTriggers";
        /// <summary>
        /// Likewise becomes "ns:DataLoggerTriggers/ns:DataLoggerTrigger".
        /// </summary>
        public const string DataLoggerTriggerPath = "ns:" + DataLoggerTriggers + "/ns:" + DataLoggerTrigger;
        public const string DatalogTriggerHysteresis = "Hysteresis";
        public const string DatalogTriggerLevel = "Level";
        public const string DatalogTriggerTimeLevel = "TimeLevel";
        public const string DatalogTriggerIndex = "TriggerIndex";
        public const string DatalogTriggerVariable = "Variable";
        public const string DatalogTriggerType = "Type";
    }
}
