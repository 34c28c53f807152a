/*
 * Stores a directed graph as a dictionary from value to vertex, where each vertex holds its
 * out-neighbors, and runs depth-first walks over it. The walks share the per-vertex payload as a
 * visit state (New, Processing, Finished), so marks left by one walk are seen by the next.
 * ContainsCycle and SortTopologicaly reset every vertex to New first, and Traverse does not. A
 * value becomes a vertex at most once, and an edge between two values is stored at most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DataStructures
{
    public class Graph<T>
    {
        Dictionary<T, Vertex<T>> vertices = new Dictionary<T, Vertex<T>>();

        public void AddVertex(T value)
        {
            if (!ContainsVertex(value))
            {
                this.vertices.Add(value, new Vertex<T>(value));
            }
        }

        public bool TryGetVertex(T value, out Vertex<T> v)
        {
            return this.vertices.TryGetValue(value, out v);
        }

        public bool ContainsVertex(T value)
        {
            return this.vertices.ContainsKey(value);
        }

        public bool ContainsEdge(T source, T target)
        {
            Vertex<T> s;
            // An unknown source gives false; otherwise the out-neighbors are scanned linearly,
            // comparing their values with the default equality comparer.
            return this.vertices.TryGetValue(source, out s)
                   && s.OutNeighbors.FirstOrDefault(v => EqualityComparer<T>.Default.Equals(v.Value, target)) != null;
        }

        public void AddEdge(T source, T target)
        {
            // Both ends are created if missing, so AddEdge(x, x) makes a self-loop, which
            // ContainsCycle then reports as a cycle.
            AddVertex(source);
            AddVertex(target);
            if (!ContainsEdge(source, target))
            {
                this.vertices[source].AddNeighbor(this.vertices[target]);
            }
        }

        public IEnumerable<Vertex<T>> Vertices => this.vertices.Values;

        public void Traverse(Vertex<T> v, Action<T> action)
        {
            TraverseVertex(v, action);
        }

        void TraverseVertex(Vertex<T> v, Action<T> action)
        {
            // A vertex is marked Finished on entry and set back to New on exit, so only vertices
            // on the current path are skipped. With A→B, A→C, B→D and C→D, starting at A calls the
            // action on D twice.
            if (v.GetPayload() == VertexStates.New)
            {
                v.SetPayload(VertexStates.Finished);
            }
            action(v.Value);

            foreach (var o in v.OutNeighbors)
            {
                if (o.GetPayload() != VertexStates.Finished)
                {
                    TraverseVertex(o, action);
                }
            }
            v.SetPayload(VertexStates.New);
        }

        public bool ContainsCycle()
        {
            foreach (var v in this.Vertices)
            {
                v.SetPayload(VertexStates.New);
            }
            foreach (var v in this.Vertices)
            {
                // Vertices already Finished by an earlier HasCycle call from this loop were fully
                // explored without finding a cycle and are skipped.
                if (v.GetPayload() == VertexStates.New && HasCycle(v))
                {
                    return true;
                }
            }
            return false;
        }

        bool HasCycle(Vertex<T> v)
        {
            // Processing marks the vertices on the current recursion path, and reaching one again
            // means an edge back into that path: with A→B→A, visiting B finds A still Processing.
            // After a true result the path stays Processing until the next ContainsCycle reset.
            v.SetPayload(VertexStates.Processing);
            foreach (var n in v.OutNeighbors)
            {
                if (n.GetPayload() == VertexStates.Processing)
                {
                    return true;
                }
                if (n.GetPayload() == VertexStates.New)
                {
                    if (HasCycle(n))
                    {
                        return true;
                    }
                }
            }
            v.SetPayload(VertexStates.Finished);
            return false;
        }

        /// <summary>
        /// Resets every vertex to New first, so states left by earlier calls hide no vertex. A
        /// vertex is added only after all its out-neighbors, so for A→B the list is [B, A]: targets
        /// come before sources. On a cycle it still finishes and returns an order without any
        /// error.
        /// </summary>
        public IList<T> SortTopologicaly()
        {
            var values = new List<T>();
            foreach (var v in this.Vertices)
            {
                v.SetPayload(VertexStates.New);
            }
            foreach (var v in this.Vertices)
            {
                TopologicalSortVertex(v, values);
            }
            return values;
        }

        void TopologicalSortVertex(Vertex<T> v, IList<T> list)
        {
            if (v.GetPayload() != VertexStates.Finished)
            {
                v.SetPayload(VertexStates.Finished);
                foreach (var n in v.OutNeighbors)
                {
                    TopologicalSortVertex(n, list);
                }
                list.Add(v.Value);
            }
        }
    }
}
