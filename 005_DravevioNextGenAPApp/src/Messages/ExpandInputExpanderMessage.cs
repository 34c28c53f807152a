using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.App.Messages
{
    /// <summary>
    /// Carries the name of the input group whose expander should be opened.
    /// </summary>
    public class ExpandInputExpanderMessage : BaseDriveConnectionMessage
    {
        public string InputGroupName
        {
            get;
            set;
        }
    }
}
