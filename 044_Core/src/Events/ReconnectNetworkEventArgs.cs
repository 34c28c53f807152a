/*
 * Event data for reconnecting a network drive: previous and new drive strings plus an optional
 * flag.
 */
using System;

namespace Core.Events {
  public class ReconnectNetworkEventArgs : EventArgs {
    public string NewDrive {
      get; set;
    }
    public bool Optional {
      get; set;
    }
    public string PrevDrive {
      get; set;
    }

    public ReconnectNetworkEventArgs() : base() {
    }
  }
}
