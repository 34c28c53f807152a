using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace DRAVEVIO.CommonUX.Utils
{
  public static class FrameworkUtils
  {
    /// <summary>
    /// Finds all the visual children of a element
    /// </summary>
    /// <typeparam name="T">Type of objects to find</typeparam>
    /// <param name="depObj">Starting point</param>
    /// <returns>List of supplied objects</returns>
    public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
    {
      // A null start yields an empty sequence instead of throwing.
      if (depObj != null)
      {
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
        {
          DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
          // Depth-first pre-order: a match is yielded before its descendants, and the descendants
          // of non-matching children are searched too. The tree is walked lazily as the caller
          // enumerates.
          if (child != null && child is T)
          {
            yield return (T)child;
          }

          foreach (T childOfChild in FindVisualChildren<T>(child))
          {
            yield return childOfChild;
          }
        }
      }
    }
  }
}
