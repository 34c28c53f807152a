/*
 * Event data holding a start and end index, set only by the constructor and readable afterward.
 */
using System;

namespace DRAVEVIO.ParameterComparer.Controls
{
  public class SelectionEventArgs : EventArgs
  {
    public int StartIndex { get; private set; }
    public int EndIndex { get; private set; }

    /// <summary>
    /// Stores both indexes as given, without range or order checks.
    /// </summary>
    public SelectionEventArgs(int startIndex, int endIndex)
    {
      StartIndex = startIndex;
      EndIndex = endIndex;
    }
  }
}
