/*
 * Event data pairing a browser parameter item with a visibility flag and a filtering-at-default
 * flag.
 */
using System;
using Core.Lib.BaseClass;

namespace Core.Events {
  public class GroupVisibilityEventArgs : EventArgs {
    public bool IsFilteringAtDefault {
      get; set;
    }
    public bool IsVisible {
      get; set;
    }
    public BrowserParameterItem ParameterItem {
      get; set;
    }

    public GroupVisibilityEventArgs() : base() {
    }
  }
}
