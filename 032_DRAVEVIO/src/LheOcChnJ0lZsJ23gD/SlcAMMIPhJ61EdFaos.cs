namespace LheOcChnJ0lZsJ23gD
{
    /// <summary>
    /// Visit state of a graph vertex (Graph names it VertexStates); a new vertex starts as New.
    /// </summary>
    internal enum SlcAMMIPhJ61EdFaos
    {
        New,
        Processing,
        Finished
    }
}
