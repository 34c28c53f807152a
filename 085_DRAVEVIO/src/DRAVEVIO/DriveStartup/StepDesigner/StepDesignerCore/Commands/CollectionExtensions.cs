/*
 * Extension that moves an element of a collection to index zero, keeping the order of the others.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands
{
    public static class CollectionExtensions
    {
        public static void MoveToFront<T>(this Collection<T> source, T element)
        {
            // An absent element gives -1 and leaves the collection unchanged; for [a,b,c], moving
            // c shifts b and a up one slot each and yields [c,a,b].
            for (var i = source.IndexOf(element); i >= 0; --i)
            {
                if (i == 0)
                {
                    source[0] = element;
                }
                else
                {
                    source[i] = source[i - 1];
                }
            }
        }
    }
}
