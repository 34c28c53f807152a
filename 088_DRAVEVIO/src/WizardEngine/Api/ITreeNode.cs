/*
 * Generic tree node exposing its parent and its children as values of the same type.
 */
using System.Collections.Generic;

namespace DRAVEVIO.WizardEngine.Api
{
    public interface ITreeNode<T>
    {
        IEnumerable<T> Children { get; }
        T Parent { get; }
    }
}
