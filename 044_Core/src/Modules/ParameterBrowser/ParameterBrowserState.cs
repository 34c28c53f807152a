/*
 * Carries the settings of one parameter browser view: the channel, data source, drive node,
 * identifier, visibility and the names of the shown columns.
 */
namespace Core.Modules.ParameterBrowser
{
    public class ParameterBrowserState
    {
        public int Channel { get; set; }
        public int DataSourceType { get; set; }
        public int DriveNode { get; set; }
        public string Identifier { get; set; }
        public bool IsViewInvisible { get; set; }

        public System.Collections.Generic.List<string> VisibleColumns;

        /// <summary>
        /// A new state starts with an empty, non-null column list.
        /// </summary>
        public ParameterBrowserState()
        {
            VisibleColumns = new System.Collections.Generic.List<string>();
        }
    }
}
