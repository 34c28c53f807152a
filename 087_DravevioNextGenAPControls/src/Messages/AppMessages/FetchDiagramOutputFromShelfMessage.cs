using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    /// <summary>
    /// Represents a message for fetching a diagram output from a shelf element.
    /// </summary>
    public class FetchDiagramOutputFromShelfMessage : BaseDriveConnectionMessage
    {
    }
}
