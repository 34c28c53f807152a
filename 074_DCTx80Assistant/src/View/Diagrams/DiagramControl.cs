using System;

namespace DCTx80_Assistant.View.Diagrams
{
    /// <summary>
    /// One entry of the diagram table: the diagram shown when parameter Group.Index selects the
    /// value list position SelectionListIndex.
    /// </summary>
    public class DiagramControl
    {
        public int Group { get; set; }
        public int Index { get; set; }
        public int SelectionListIndex { get; set; }
        public Type DiagramType { get; set; }
    }
}
