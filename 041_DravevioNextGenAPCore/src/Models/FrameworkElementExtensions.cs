/*
 * Helpers that search the WPF visual and logical trees around a FrameworkElement, upward to a
 * typed ancestor or the topmost parent and downward to typed descendants or direct children, and
 * that move a rectangle's origin between element coordinate spaces. Upward searches follow the
 * visual tree and switch to the logical tree where a visual parent is missing or is not a
 * FrameworkElement. Downward searches are recursive and depth-first, so each match comes before
 * its own descendants. Null input yields null, and the recursive callers treat that null as an
 * empty result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Core.Models
{
    public static class FrameworkElementExtensions
    {
        /// <summary>
        /// The element itself is never returned, even if it is a T; only its ancestors are tested.
        /// </summary>
        public static T GetParent<T>(this FrameworkElement element) where T : FrameworkElement
        {
            if (element == null)
            {
                return null;
            }

            // Once a visual parent is absent or not a FrameworkElement, the search goes on from
            // this element along logical parents and never returns to the visual tree.
            var fe = VisualTreeHelper.GetParent(element) as FrameworkElement;
            if (fe == null)
            {
                return GetParentTreeHelper<T>(element);
            }

            return fe is T ? fe as T : GetParent<T>(fe);
        }

        private static T GetParentTreeHelper<T>(object e) where T : FrameworkElement
        {
            if (e == null)
            {
                return null;
            }

            var fe = LogicalTreeHelper.GetParent(e as DependencyObject) as FrameworkElement;
            if (fe == null)
            {
                return null;
            }

            return fe is T ? fe as T : GetParentTreeHelper<T>(fe);
        }

        public static IEnumerable<T> GetAllLogicalChildrenOfType<T>(this FrameworkElement element) where T : FrameworkElement
        {
            if (element == null)
            {
                return null;
            }

            var collection = new List<T>();
            // UIElement children that are not FrameworkElements become null in the cast below and
            // add nothing through recursion; logical children that are not UIElements, such as
            // plain strings, are dropped here.
            var children = LogicalTreeHelper.GetChildren(element).OfType<UIElement>().ToList();
            for (var i = 0; i < children.Count; i++)
            {
                var fe = children[i] as FrameworkElement;
                if (fe is T)
                {
                    collection.Add(fe as T);
                }

                collection.AddRange(GetAllLogicalChildrenOfType<T>(fe) ?? Enumerable.Empty<T>());
            }

            return collection;
        }

        /// <summary>
        /// Non-FrameworkElement children become null and the recursive call returns null, which
        /// is treated as an empty result.
        /// </summary>
        public static IEnumerable<T> GetAllVisualChildrenOfType<T>(this FrameworkElement element) where T : class
        {
            if (element == null)
            {
                return null;
            }

            var collection = new List<T>();
            var childrenCount = VisualTreeHelper.GetChildrenCount(element);
            var children = new List<UIElement>();
            // Children are gathered first so that the recursion below only walks UIElements; any
            // other visual is skipped together with its subtree.
            for (var i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is UIElement)
                {
                    children.Add(child as UIElement);
                }
            }

            for (var j = 0; j < children.Count; j++)
            {
                var fe = children[j] as FrameworkElement;
                if (fe is T)
                {
                    collection.Add(fe as T);
                }

                collection.AddRange(GetAllVisualChildrenOfType<T>(fe) ?? Enumerable.Empty<T>());
            }

            return collection;
        }

        public static IEnumerable<T> GetDirectLogicalChildrenOfType<T>(this FrameworkElement element)
            where T : FrameworkElement
        {
            if (element == null)
            {
                return null;
            }

            // Only immediate logical children are tested; there is no recursion.
            return LogicalTreeHelper.GetChildren(element).OfType<T>().ToList();
        }

        public static Rect ContextBounds(this Rect bounds, FrameworkElement element, FrameworkElement contextElement)
        {
            var point = new Point(bounds.X, bounds.Y);
            // PointToScreen throws for an element that is not connected to a presentation source,
            // so an unattached element or context element leaves the bounds unchanged.
            if (PresentationSource.FromVisual(element) == null)
            {
                return bounds;
            }

            if (contextElement != null && PresentationSource.FromVisual(contextElement) == null)
            {
                return bounds;
            }

            var screen2 = element.PointToScreen(point);
            // Without a context element the result is in screen coordinates. Only the origin is
            // mapped; width and height are copied as they are.
            var screen = contextElement != null ? contextElement.PointFromScreen(screen2) : screen2;
            return new Rect(screen.X, screen.Y, bounds.Width, bounds.Height);
        }

        public static FrameworkElement GetTopMostParent(this FrameworkElement element)
        {
            if (element == null)
            {
                return null;
            }

            var fe = VisualTreeHelper.GetParent(element) as FrameworkElement;
            if (fe == null)
            {
                return null;
            }

            // Visual parents are climbed until one has no logical Parent, and that ancestor is
            // returned; an element without a FrameworkElement visual parent yields null rather
            // than itself.
            if (fe.Parent == null)
            {
                return fe;
            }

            return fe.GetTopMostParent();
        }
    }
}
