namespace Core.Modules.ParameterBrowser.UserSets;

/// <summary>
/// Pairs a virtual drive node with its garrotro node; both values are fixed at construction.
/// </summary>
public class NodesConnection
{
    private readonly int _garrotroDriveNode;
    private readonly int _virtualDriveNode;

    public NodesConnection(int virtualDriveNode, int garrotroDriveNode)
    {
        _virtualDriveNode = virtualDriveNode;
        _garrotroDriveNode = garrotroDriveNode;
    }

    public int Garrotro => _garrotroDriveNode;
    public int Virtual => _virtualDriveNode;
}
