/*
 * Event data for a filter request: the search word, two filtering flags, and an enum value naming
 * whether filter text, the not-at-default filter or expand/collapse issued it.
 */
using System;

namespace Core.Events {
  public class ParameterFilterEventArgs : EventArgs {
    public enum FilteringCommandOriginator {
      FilterText,
      FilterNotAtDefault,
      ExpandCollapse
    }

    public ParameterFilterEventArgs.FilteringCommandOriginator CommandOriginator {
      get; set;
    }
    public bool IsFiltering {
      get; set;
    }
    public bool IsFilteringAtDefault {
      get; set;
    }
    public string SearchWord {
      get; set;
    }

    public ParameterFilterEventArgs() : base() {
    }
  }
}
