/*
 * Graph vertex holding a value, a list of directed out-edges and an internal VertexStates slot
 * that assembly code reads and writes through GetPayload and SetPayload.
 */
using System.Collections.Generic;

namespace DRAVEVIO.DataStructures
{
    public class Vertex<T>
    {
        private List<Vertex<T>> outNeighbors;
        private VertexStates payload;

        internal Vertex(T value)
        {
            outNeighbors = new List<Vertex<T>>();
            this.Value = value;
        }

        public T Value { get; internal set; }

        public IEnumerable<Vertex<T>> OutNeighbors => outNeighbors;

        /// <summary>
        /// Duplicates are kept, so adding one neighbor twice yields two edges.
        /// </summary>
        internal void AddNeighbor(Vertex<T> vertex)
        {
            outNeighbors.Add(vertex);
        }

        internal VertexStates GetPayload()
        {
            return payload;
        }

        internal void SetPayload(VertexStates value)
        {
            payload = value;
        }
    }
}
