/*
 * Holds string constants for the element names of the board structure XML and for the processing
 * kinds of a unit tree node, grouped in nested static classes; nothing here runs or keeps state.
 */
namespace DRAVEVIO.WizardEngine.CommonBoardStructure
{
    /// <summary>
    /// Element names of the common board structure XML.
    /// </summary>
    public static class RK
    {
        public static class Intellisense
        {
            public static class XElementNames
            {
                /// <summary>
                /// XML element names compare case-sensitively, so these spellings, such as the
                /// camel-case listId and boardDescription, must match the document exactly.
                /// </summary>
                public const string Root = "root";
                public const string List = "list";
                public const string Id = "id";
                public const string ListId = "listId";
                public const string Name = "name";
                public const string Type = "type";
                public const string Url = "url";
                public const string Product = "product";
                public const string BoardDescription = "boardDescription";
                public const string BoardSetting = "boardSetting";
                public const string SelectionList = "selectionList";
                public const string Restrictions = "restrictions";
            }
        }
    }

    /// <summary>
    /// How a unit tree node of the board structure is processed.
    /// </summary>
    public static class UnitTreeProcessor
    {
        /// <summary>
        /// The kinds are strings rather than an enum; as const fields their values are compiled
        /// into each caller, so a changed value reaches a caller only when that caller is rebuilt.
        /// </summary>
        public static class ProcessType
        {
            public const string Unknown = "Unknown";
            public const string File = "File";
            public const string Version = "Version";
        }
    }
}
