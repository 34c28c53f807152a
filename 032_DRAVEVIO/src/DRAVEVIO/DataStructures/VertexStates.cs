namespace DRAVEVIO.DataStructures
{
    /// <summary>
    /// Visit state of a graph vertex; a new vertex starts as New.
    /// </summary>
    internal enum VertexStates
    {
        New,
        Processing,
        Finished
    }
}
