namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    using Dravevio.NextGenAP.Core.Messages;

    /// <summary>
    /// a message for fetching last used diagram output
    /// </summary>
    public class FetchDiagramOutputFromShelfMessage : BaseDriveConnectionMessage
    {
    }
}
