namespace LheOcChnJ0lZsJ23gD
{
    /// <summary>
    /// The visit state a <c>Vertex</c> carries while <c>Graph</c> walks it (known there as VertexStates).
    /// </summary>
    internal enum SlcAMMIPhJ61EdFaos
    {
        New,
        Processing,
        Finished
    }
}
