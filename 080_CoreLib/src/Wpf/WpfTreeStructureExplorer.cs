using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using JetBrains.Annotations;

namespace Core.Lib.Wpf
{
    /// <summary>
    ///     Provides helpers which help with Tree structures in WPF.
    /// </summary>
    [PublicAPI]
    public static class WpfTreeStructureExplorer
    {
        /// <summary>
        ///     An empty lock object used to synchronize <see cref="GetDependencyObjectFromVisualTree" /> calls.
        /// </summary>
        private static readonly object SyncObject = new();
        /// <summary>
        ///     Finds <see cref="FrameworkElement"/> by using its name and starting at the <see cref="startObject"/>.
        /// </summary>
        /// <param name="startObject">Should that object be found the object is returned.</param>
        /// <param name="name">Name of the <see cref="FrameworkElement"/> </param>
        /// <returns><see cref="FrameworkElement"/> whose <see cref="FrameworkElement.Name"/> property equals <see cref="name"/> on success; null otherwise.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [CanBeNull]
        public static FrameworkElement FindUIElement(DependencyObject startObject, string name)
        {
            // An empty name never matches, so the search is skipped instead of walking the whole
            // tree.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            if (startObject == null)
            {
                return null;
            }

            // is this the object?
            if (startObject is FrameworkElement uiElement
                && uiElement.Name == name)
            {
                return uiElement;
            }

            // DFS
            var count = VisualTreeHelper.GetChildrenCount(startObject);
            // Depth-first and in child order: the first match down the first branch wins, even if
            // a shallower element later on has the same name.
            for (var index = 0; index < count; index++)
            {
                // The cast is redundant because the recursive call already returns a
                // FrameworkElement or null.
                uiElement = (FrameworkElement) FindUIElement(VisualTreeHelper.GetChild(startObject, index), name);
                if (uiElement != null)
                {
                    return uiElement;
                }
            }

            // no luck found
            return null;
        }
        
        /// <summary>
        /// Collects every visual descendant assignable to TChild, depth-first, with a parent listed
        /// before its own descendants; the start object itself is never included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<TChild> GetAllChildrenOfType<TChild>([NotNull] this DependencyObject parent) where TChild : class
        {
            Contract.Requires(parent != null);

            // A null parent yields an empty list rather than an exception, so callers can always
            // enumerate the result.
            if (ReferenceEquals(parent, null))
            {
                return Enumerable.Empty<TChild>().ToList();
            }

            var children = new List<TChild>();
            for (var index = 0; index < VisualTreeHelper.GetChildrenCount(parent); index++)
            {
                var child = VisualTreeHelper.GetChild(parent, index);
                if (child is TChild)
                {
                    children.Add(child as TChild);
                }

                // Descends into every child, matched or not, so matches nested inside other
                // matches are also returned.
                children.AddRange(GetAllChildrenOfType<TChild>(child));
            }

            return children;
        }

        /// <summary>
        ///     Finds a first <see cref="DependencyObject"/> in the Visual tree which is instance of type <see cref="type"/>.
        /// </summary>
        /// <remarks>
        ///     This function is thread-safe.
        /// </remarks>
        /// <param name="startObject">Object which is the starting object of the search.</param>
        /// <param name="type">Type of <see cref="DependencyObject"/> to look for.</param>
        /// <returns><see cref="DependencyObject"/> which instance of <see cref="type"/> on success; otherwise null.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [CanBeNull]
        public static DependencyObject GetDependencyObjectFromVisualTree(DependencyObject startObject, Type type)
        {
            if (type == null)
            {
                return null;
            }
            // All callers share one static lock, so concurrent walks run one at a time.
            lock (SyncObject)
            {
                var parent = startObject;

                // Make sure that the parent is instance of the needed object.
                while (parent != null)
                {
                    // The start object itself is tested first, so it is returned when it already
                    // has the requested type.
                    if (type.IsInstanceOfType(parent))
                    {
                        break;
                    }

                    parent = VisualTreeHelper.GetParent(parent);
                }

                // Null when the walk reaches the root without a match.
                return parent;
            }
        }

        /// <summary>
        ///     Gets a first parent of type <typeparamref name="TRequestedType"/> within the control's visual tree.
        /// </summary>
        /// <remarks>
        ///     Keep in mind that this doesn't search within the logical tree of the given control.
        /// </remarks>
        /// <typeparam name="TRequestedType">Type of visual element to look for.</typeparam>
        /// <param name="control">Start control.</param>
        /// <returns>First parent of given type or control</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [CanBeNull]
        public static TRequestedType GetFirstParentOfType<TRequestedType>(this FrameworkElement control)
            where TRequestedType : class
        {
            if (control == null)
            {
                return null;
            }

            // The logical parent is preferred and the visual parent is used only when there is
            // none, so the walk can switch between trees at each step.
            var parent = control.Parent ?? VisualTreeHelper.GetParent(control);
            if (parent == null)
            {
                return null;
            }

            // The start control itself is never returned, only an ancestor.
            if (parent is TRequestedType)
            {
                return parent as TRequestedType;
            }

            // A parent that is not a FrameworkElement becomes null here, which ends the search
            // with null.
            return GetFirstParentOfType<TRequestedType>(parent as FrameworkElement);

        }

        /// <summary>
        /// Walks the logical tree only, so an element with a visual parent but no logical parent
        /// gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Window GetTopParent(DependencyObject parent)
        {
            while (true)
            {
                if (null == parent)
                {
                    return null;
                }

                // ReSharper disable once MergeIntoPattern
                if (parent is Window)
                {
                    break;
                }

                parent = LogicalTreeHelper.GetParent(parent);
            }

            return parent as Window;
        }
        
        /// <summary>
        ///     Gets visual child of the <paramref name="parent"/> with type of <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">Type of the child to look for.</typeparam>
        /// <param name="parent">Parent visual element.</param>
        /// <returns>Visual element of <paramref name="parent"/> with type of <typeparamref name="T"/> or null otherwise.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [CanBeNull]
        public static T GetVisualChild<T>(this Visual parent) where T : Visual
        {
            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (var childIndex = 0; childIndex < childrenCount; childIndex++)
            {
                // Children that are not Visual, such as 3D elements, are skipped along with their
                // subtrees.
                var visualChild = VisualTreeHelper.GetChild(parent, childIndex) as Visual;
                if (visualChild == null)
                {
                    continue;
                }

                if (visualChild is T)
                {
                    return visualChild as T;
                }

                var foundChild = visualChild.GetVisualChild<T>();
                if (foundChild != null)
                {
                    return foundChild;
                }
            }

            return null;
        }
    }
}
