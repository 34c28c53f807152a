using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    /// <summary>
    /// Index structure based on IEnumerable<typeparamref name="T"/>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IIndexer<T> : IEnumerable<T>
    {
        /// <summary>
        /// Access element at specific index
        /// </summary>
        /// <param name="idx">zero-based index of the element</param>
        /// <returns></returns>
        T this[int idx] { get; }
        /// <summary>
        /// Numbers of elements in the collection
        /// </summary>
        int Count { get; }
    }
}
