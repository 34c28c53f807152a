/*
 * Provides helpers that search the visual tree. One walks upward to find the first ancestor
 * element whose templated parent is of a requested type. The other searches downward, depth first,
 * for a child of a type, optionally with a given name.
 */
using System.Windows;
using System.Windows.Media;

namespace DRAVEVIO.CommonUX.Utils
{
  public static class UiHelpers
  {
    #region Public methods

    /// <summary>
    /// Climbs visual parents one at a time. It returns null once it passes the root, where
    /// GetParent yields null.
    /// </summary>
    public static T? FindTemplatedParentByVisualParent<T>(FrameworkElement element) where T : class
    {
      if (element == null)
        return null;

      if (typeof(T).IsInstanceOfType(element.TemplatedParent))
      {
        return element.TemplatedParent as T;
      }

      return FindTemplatedParentByVisualParent<T>((FrameworkElement)VisualTreeHelper.GetParent(element));
    }

    /// <summary>
    /// Searches children in order and recurses into each child that is not a T. The first match
    /// wins and stops the search.
    /// </summary>
    public static T? FindChild<T>(DependencyObject parent, string? childName) where T : DependencyObject
    {
      if (parent == null)
        return null;

      T? resultChild = null;
      int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
      for (int i = 0; i < childrenCount; i++)
      {
        var child = VisualTreeHelper.GetChild(parent, i);
        if (child as T == null)
        {
          resultChild = FindChild<T>(child, childName);
          if (resultChild != null)
            break;
        }
        else
        {
          // With a name given, a T child is returned only if it is a FrameworkElement whose Name
          // matches.
          if (!string.IsNullOrEmpty(childName))
          {
            var frameworkChild = child as FrameworkElement;
            // If the child's name is set for search
            if (frameworkChild != null && frameworkChild.Name == childName)
            {
              // If the child's name is of the request name
              resultChild = (T)child;
              break;
            }
          }
          else
          {
            // Child element found.
            resultChild = (T)child;
            break;
          }
        }
      }

      return resultChild;
    }

    #endregion
  }
}
