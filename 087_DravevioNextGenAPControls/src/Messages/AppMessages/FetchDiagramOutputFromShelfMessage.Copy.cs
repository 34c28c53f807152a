/*
 * Carries no data; receivers react solely to this message type arriving.
 */
namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    using Core.Messages;

    public class FetchDiagramOutputFromShelfMessage : BaseDriveConnectionMessage
    {
    }
}
