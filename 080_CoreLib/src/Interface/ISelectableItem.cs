/*
 * Pairs a name with a value of type T and can be compared for equality with other such items.
 */
using System;

namespace Core.Lib.Interface
{
    public interface ISelectableItem<T> : IEquatable<ISelectableItem<T>>
    {
        string Name { get; set; }
        T      Value { get; set; }
    }
}
